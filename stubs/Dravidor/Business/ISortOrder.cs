// Stand-in for the maker's library (Dravidor.Business): an item kept in a user-defined order.
namespace Dravidor.Business
{
    public interface ISortOrder
    {
        int SortOrder { get; }
    }
}
