// Stand-in for the CDFCUIContracts library: the contract of a tab with a header.
namespace CDFCUIContracts.Abstracts
{
    public interface ITabModel
    {
        string Header { get; }
    }
}
