/*
 * Holds one settable, process-wide IGenericDataUI instance; null until assigned.
 */
using Csla;
using Dravidor.Cooperative.Business;

namespace Dravidor.Cooperative.WindowsUI
{
    public static class GenericDataUI
    {
        public static IGenericDataUI Instance { get; set; }
    }
}
