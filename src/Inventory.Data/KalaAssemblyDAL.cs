using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>Goods assemblies (table KalaAssembly).</summary>
    public class KalaAssemblyDAL : KalaConvertDAL<KalaAssemblyModel>
    {
    }
}
