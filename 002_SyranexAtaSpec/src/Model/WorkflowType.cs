/*
 * Workflow kinds whose implicit values follow declaration order, with Commission as 0.
 */
namespace Syranex.Ata.Spec.Model
{
    public enum WorkflowType
    {
        Commission,
        Import,
        Edit,
        AddUserScratchpadEntry,
        AddPartHistoryRecord,
        Duplicate,
        UpdateLifecycleRecord,
        Read
    }
}
