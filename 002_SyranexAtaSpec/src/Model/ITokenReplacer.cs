/*
 * Single-method contract that maps an input string to one with its tokens replaced.
 */
namespace Syranex.Ata.Spec.Model
{
    public interface ITokenReplacer
    {
        string ReplaceTokens(string input);
    }
}
