/*
 * Adapts an RfidScanner to the IRfidClient interface, routing reads and writes by memory bank to
 * the matching scanner call, with the tag's EPC as the target. Scanner failures from EPC changes,
 * Reserved reads and all bank writes are rethrown as RfidOperationException carrying the original
 * message, while Tid and User reads let scanner exceptions through unchanged. The EPC bank is
 * skipped for both reads and writes, and bank or block locking throws NotSupportedException.
 */
using System;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Exceptions;
using Syranex.Ata.Spec.Extensions;
using Syranex.Ata.Spec.Rfid;
using NLog;
using LormeNex;

namespace Syranex.Ata.Validator.Read
{
    public class ReaderService : IRfidClient
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public ReaderService(RfidScanner scanner)
        {
            Scanner = scanner;
        }

        public RfidScanner Scanner { get; }

        /// <summary>
        /// These are fixed limits reported through IRfidClient. Read and Write below pass word
        /// counts and data to the scanner without checking them against these values.
        /// </summary>
        public int MaxWordsPerRead => 64;

        public int MaxWordsPerWrite => 6;

        public int MaxBlocksPerLock => 16;

        /// <summary>
        /// Targets the tag by its current EPC and replaces it with newEpc. Only the exception
        /// message survives the wrapping, not the original exception object.
        /// </summary>
        public void SetEpc(EpcTidData epcTidData, string newEpc)
        {
            try
            {
                Scanner.SetEpc(epcTidData.Epc, newEpc);
            }
            catch (Exception ex)
            {
                throw new RfidOperationException(ex.Message, true);
            }
        }

        /// <summary>
        /// Offsets and counts are in words and go straight to the scanner, and the tag is addressed
        /// by the EPC held in epcTidData.
        /// </summary>
        public byte[] Read(EpcTidData epcTidData, Bank bank, int wordOffset, int wordCount)
        {
            byte[] result;

            switch (bank)
            {
                // Reads of the EPC bank return null without touching the scanner, so callers must
                // handle a null result.
                case Bank.Epc:
                {
                    return null;
                }

                case Bank.Reserved:
                {
                    try
                    {
                        result = Scanner.GetReservedBank(epcTidData.Epc, wordOffset, wordCount);
                    }
                    catch (Exception ex)
                    {
                        throw new RfidOperationException(ex.Message, true);
                    }

                    break;
                }

                // Unlike the Reserved case, exceptions here are not wrapped, so they reach the
                // caller exactly as the scanner threw them.
                case Bank.Tid:
                {
                    result = Scanner.GetTidBank(epcTidData.Epc, wordOffset, wordCount);
                    break;
                }

                case Bank.User:
                {
                    result = Scanner.GetUserBank(epcTidData.Epc, wordOffset, wordCount);
                    break;
                }

                // Any bank value without a case above, such as an undefined enum value, ends up
                // here.
                default:
                    throw new ArgumentOutOfRangeException(nameof(bank), bank, null);
            }

            // The debug log runs only for the Reserved, Tid and User reads, because the EPC bank has
            // already returned.
            Logger.Debug($"Data Read: {result.AsHexString()}");
            return result;
        }

        /// <summary>
        /// Each write is logged before the scanner call, so the log shows the attempt even when the
        /// write then fails. The offset prints as four hex digits, so 18 appears as 0x0012.
        /// </summary>
        public void Write(EpcTidData epcTidData, Bank bank, int wordOffset, byte[] data)
        {
            switch (bank)
            {
                case Bank.Reserved:
                {
                    try
                    {
                        Logger.Debug($"Write: targetEpc = {epcTidData.Epc}, bank = {bank}, "
                                     + $"wordOffset = 0x{wordOffset:X4}, data = 0x{data.AsHexString()}");
                        Scanner.WriteToReservedBank(epcTidData.Epc, wordOffset, data);
                    }
                    catch (Exception ex)
                    {
                        throw new RfidOperationException(ex.Message, true);
                    }

                    break;
                }

                case Bank.Tid:
                {
                    try
                    {
                        Logger.Debug($"Write: targetEpc = {epcTidData.Epc}, bank = {bank}, "
                                     + $"wordOffset = 0x{wordOffset:X4}, data = 0x{data.AsHexString()}");
                        Scanner.WriteToTidBank(epcTidData.Epc, wordOffset, data);
                    }
                    catch (Exception ex)
                    {
                        throw new RfidOperationException(ex.Message, true);
                    }

                    break;
                }

                case Bank.User:
                {
                    try
                    {
                        Logger.Debug($"Write: targetEpc = {epcTidData.Epc}, bank = {bank}, "
                                     + $"wordOffset = 0x{wordOffset:X4}, data = 0x{data.AsHexString()}");
                        Scanner.WriteToUserBank(epcTidData.Epc, wordOffset, data);
                    }
                    catch (Exception ex)
                    {
                        throw new RfidOperationException(ex.Message, true);
                    }

                    break;
                }

                // Case order does not matter in a C# switch, so the Epc case below is still
                // matched before this default.
                default:
                    throw new ArgumentOutOfRangeException(nameof(bank), bank, null);

                case Bank.Epc:
                {
                    // Writes to the EPC bank are silently ignored, and in this class the EPC is
                    // changed only through SetEpc.
                    return;
                }
            }
        }

        /// <summary>
        /// Locking is not available through this client, so callers receive NotSupportedException
        /// for both bank and block locks.
        /// </summary>
        public void LockBank(EpcTidData epcTidData, Bank bank)
        {
            throw new NotSupportedException();
        }

        public void LockBlocks(EpcTidData epcTidData, int blockOffset, int blockCount)
        {
            throw new NotSupportedException();
        }
    }
}
