/*
 * Models a half-open integer interval from Start up to but excluding End, which can list its
 * indices, cut itself into bounded chunks and compare by Start and Length.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syranex.Ata.Spec.Utilities
{
    public class Range
    {
        public Range(int start, int length)
        {
            // Zero or negative lengths are rejected, so every Range holds at least one index.
            if (length < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(length), "The length must be greater than zero.");
            }

            Start = start;
            Length = length;
        }

        public int Start { get; }
        public int Length { get; }
        public int End => Start + Length;

        public IEnumerable<int> Indices => Enumerable.Range(Start, Length);

        public IEnumerable<Range> Split(int maxLength, bool alignBounds = false)
        {
            if (maxLength < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(maxLength), "The max length must be greater than zero.");
            }

            var currentOffset = Start;

            var rangeEnd = End;
            while (currentOffset < rangeEnd)
            {
                // With alignBounds, chunks end on multiples of maxLength. Range(5, 10) split by 4
                // gives (5,3), (8,4), (12,3); without it, the chunks are (5,4), (9,4), (13,2).
                var endOfChunk = alignBounds ? maxLength - currentOffset % maxLength : maxLength;
                // Clips the final chunk so it never passes End.
                var nextChunkSize = (currentOffset + endOfChunk) > rangeEnd ? rangeEnd - currentOffset : endOfChunk;
                yield return new Range(currentOffset, nextChunkSize);

                currentOffset += endOfChunk;
            }
        }

        public bool Equals(Range other)
        {
            return other != null && Start == other.Start && Length == other.Length;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Range);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Unchecked keeps the multiply from throwing on overflow when arithmetic is
                // checked.
                return (Start * 397) ^ Length;
            }
        }
    }
}
