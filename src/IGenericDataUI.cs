using System;
using System.Threading.Tasks;
using Dravidor.Cooperative.Business;

namespace Dravidor.Cooperative.WindowsUI
{
    /// <summary>
    /// Opens the editors of generic classes and objects; the program sets GenericDataUI.Instance.
    /// </summary>
    public interface IGenericDataUI
    {
        void NewGenericClass();
        void NewGenericClass(GenericClass copyFrom);
        void EditGenericClass(Guid id);
        void NewGenericObject(int type, Guid projectId, Guid parentGenericObjectId);
        void EditGenericObject(GenericObjectInfo info);
        void EditGenericObject(IGenericObject genericObject);
        void Close(Guid id);
        Task ShowMultipleGenericObjectsEditorAsync(Guid projectId, Guid[] genericClassIds);
    }
}
