// Stand-in for the maker's library (Dravidor.Business): shared business strings.
namespace Dravidor.Business
{
    public static class StringsBiz
    {
        public static string All => "All";
        public static string Type => "Type";
        public static string Select => "Select";
        public static string Area => "Area";
    }
}
