/*
 * Input kinds with implicit values, so reordering the members changes their numbers.
 */
namespace Syranex.Ata.Spec.Model
{
    public enum InputType
    {
        Text,
        Date,
        List,
        Checkbox
    }
}
