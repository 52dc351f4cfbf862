using System;

namespace Dravidor.Cooperative.WindowsUI
{
    /// <summary>
    /// The editor of many generic objects, which the embedded property editors tell about value
    /// changes and copy clicks.
    /// </summary>
    public interface IGenericObjectsEdit
    {
        void CopyValue(Guid genericClassPropertyId);
        void OnPropertyValueChanged(Guid genericClassPropertyId);
        void OnShowDeprecatedPropertiesChanged();
    }
}
