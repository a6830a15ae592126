// Stand-in for the host program's point-of-sale interfaces (IBSPI) and its data layer
// (IBS_DAL), which can't be had: only the members that src/PI.cs and example/ use.
namespace IBSPI
{
    public interface IIBSPI
    {
        string Name { get; }
    }

    public interface iGetWeight
    {
        decimal? GetWeight(string ItemDesc, decimal UnitPrice, IBS_DAL.Transaction2 oTransaction, iCustomerDisplay oCDPlugin);
    }

    public interface iCustomerDisplay
    {
    }
}

namespace IBS_DAL
{
    /// <summary>
    /// The host's sale; handed through to the plug-in and never read by it.
    /// </summary>
    public class Transaction2
    {
    }
}
