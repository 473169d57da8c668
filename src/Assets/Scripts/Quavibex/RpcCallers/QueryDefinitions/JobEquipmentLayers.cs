/*
 * Binds the generic Query base to JobEquipmentLayer rows, adding nothing.
 */
namespace Quavibex.Queries
{
    public class JobEquipmentLayers : Query<Quavibex.Models.JobEquipmentLayer>
    {
    }
}
