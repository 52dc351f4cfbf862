/*
 * Opens editor windows for generic classes and objects, at most one per id. Show looks the id up
 * in a dictionary and brings an open window to the front; otherwise it builds the form, records
 * it, and drops the entry again when the form closes. The multi-object editor is the exception: it
 * is loaded from the database and opened without being recorded.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dravidor.Cooperative.Business;
using Dravidor.Cooperative.WindowsUI;
using Dravidor.Windows;

namespace Dravidor.Cooperative
{
    /// <summary>
    /// Opens the editors of generic classes and objects as windows, one per object, kept by the
    /// object's id so that Close(id) finds them.
    /// </summary>
    public class ProgramGenericDataUI : IGenericDataUI
    {
        readonly Dictionary<Guid, Form> m_forms = new Dictionary<Guid, Form>();

        void Show(Guid id, Func<Form> newForm)
        {
            // A second request for the same id only activates the open window; the factory is not
            // called, so no second form is built and nothing is loaded again.
            if (m_forms.TryGetValue(id, out Form open))
            {
                open.Activate();
                return;
            }

            Form form = newForm();
            m_forms.Add(id, form);
            // Removing the entry on close lets the next request for this id build a fresh window;
            // Close(id) relies on the same entry.
            form.FormClosed += (sender, e) => m_forms.Remove(id);
            form.Show();
        }

        public void NewGenericClass()
        {
            GenericClass genericClass = GenericClass.NewGenericClass();
            Show(genericClass.Id, () => new FormGenericClassEdit(genericClass));
        }

        public void NewGenericClass(GenericClass copyFrom)
        {
            GenericClass genericClass = GenericClass.NewGenericClass(copyFrom);
            Show(genericClass.Id, () => new FormGenericClassEdit(genericClass));
        }

        public void EditGenericClass(Guid id)
        {
            Show(id, () => new FormGenericClassEdit(id));
        }

        public void NewGenericObject(int type, Guid projectId, Guid parentGenericObjectId)
        {
            GenericClass genericClass = CoUIHelper.SelectAndTryLoadGenericClass();
            // Returns without opening anything when no class is selected or loaded.
            if (genericClass == null)
                return;

            EditGenericObject(GenericObjectBase.NewGenericObject(type, projectId, genericClass, parentGenericObjectId));
        }

        public void EditGenericObject(GenericObjectInfo info)
        {
            Show(info.Id, () => new FormGenericObjectEdit(info));
        }

        public void EditGenericObject(IGenericObject genericObject)
        {
            Show(genericObject.Id, () => new FormGenericObjectEdit(genericObject));
        }

        public void Close(Guid id)
        {
            // Unknown ids are ignored; once the window closes, the FormClosed handler added in
            // Show removes its entry.
            if (m_forms.TryGetValue(id, out Form form))
                form.Close();
        }

        public async Task ShowMultipleGenericObjectsEditorAsync(Guid projectId, Guid[] genericClassIds)
        {
            GenericClassInfo genericClassInfo = CoUIHelper.SelectGenericClass(false, null, genericClassIds);
            if (genericClassInfo == null)
                return;

            try
            {
                // A failure while loading is caught below and shown as an error before any window
                // opens.
                ProjectGenericObjects genericObjects = await ProjectGenericObjects.GetProjectGenericObjectsAsync(projectId, genericClassInfo.Id);
                // This window is not recorded in m_forms, so the same class can be opened several
                // times and Close(id) does not reach it.
                FormGenericObjectsEdit form = new FormGenericObjectsEdit();
                form.Text = genericClassInfo.Name;
                form.Show();
                form.BindUI(genericObjects);
            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
            }
        }
    }
}
