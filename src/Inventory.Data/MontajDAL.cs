using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>Assemblies (table Montaj).</summary>
    public class MontajDAL : KalaConvertDAL<MontajModel>
    {
    }
}
