using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Csla;
using Dravidor.Business;

namespace Dravidor.Cooperative.Business
{
    /// <summary>
    /// A path setting (a file name or a folder) stored absolute or relative to a base folder: the
    /// project, job or folder the host gives, or a named site folder. A relative type is allowed
    /// when its base is known (site folders always are). The APF getters resolve every type; the AF
    /// getters leave out the owner's bases (project, job, folder) and give "" for those types.
    /// </summary>
    public abstract class PathEditorBase<T> : BusinessBase<T> where T : PathEditorBase<T>
    {
        public static readonly PropertyInfo<FolderTypeAPSJF> FolderTypeProperty = RegisterProperty<FolderTypeAPSJF>(nameof(FolderType), "Folder type");
        public static readonly PropertyInfo<string> SiteFolderNameProperty = RegisterProperty<string>(nameof(SiteFolderName), "Site folder");

        static readonly StringComparison s_pathComparison = Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        static readonly char[] s_separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
        string m_projectFolder = string.Empty;
        string m_jobFolder = string.Empty;
        string m_folder = string.Empty;

        /// <summary>FileName or Folder: absolute, or relative to the base of the folder type.</summary>
        protected abstract PropertyInfo<string> PathProperty { get; }

        protected string PathText
        {
            get => GetProperty(PathProperty);
            set => SetProperty(PathProperty, value);
        }

        public FolderTypeAPSJF FolderType
        {
            get => GetProperty(FolderTypeProperty);
            set => SetProperty(FolderTypeProperty, value);
        }

        public string SiteFolderName
        {
            get => GetProperty(SiteFolderNameProperty);
            set => SetProperty(SiteFolderNameProperty, value);
        }

        public bool IsFolderTypeAbsolute => FolderType == FolderTypeAPSJF.Absolute;
        public bool IsFolderTypeSiteFolderRelative => FolderType == FolderTypeAPSJF.SiteFolderRelative;
        public bool IsFolderTypeRelative => FolderType != FolderTypeAPSJF.Absolute;

        public bool IsAllowedProjectRelative => m_projectFolder.Length > 0;
        public bool IsAllowedJobRelative => m_jobFolder.Length > 0;
        public bool IsAllowedFolderRelative => m_folder.Length > 0;
        /// <summary>True when any base of the owner (project, job or folder) is known.</summary>
        public bool IsAllowedOwnerRelative => IsAllowedProjectRelative || IsAllowedJobRelative || IsAllowedFolderRelative;

        protected void Initialize(string projectFolder, string jobFolder, string folder)
        {
            m_projectFolder = projectFolder ?? string.Empty;
            m_jobFolder = jobFolder ?? string.Empty;
            m_folder = folder ?? string.Empty;
            CheckRules();
        }

        bool IsAllowed(FolderTypeAPSJF type)
        {
            switch (type)
            {
                case FolderTypeAPSJF.ProjectRelative: return IsAllowedProjectRelative;
                case FolderTypeAPSJF.JobRelative: return IsAllowedJobRelative;
                case FolderTypeAPSJF.FolderRelative: return IsAllowedFolderRelative;
                default: return true;
            }
        }

        /// <summary>The allowed folder types (and the current one) as DisplayValueItemBase&lt;FolderTypeAPSJF&gt; items.</summary>
        public DisplayValueItems GetFolderTypeList()
        {
            var list = new DisplayValueItems();
            foreach (FolderTypeAPSJF type in Enum.GetValues(typeof(FolderTypeAPSJF)))
            {
                if (IsAllowed(type) || type == FolderType)
                    list.Add(new DisplayValueItemBase<FolderTypeAPSJF>(GetDisplay(type), type));
            }
            return list;
        }

        static string GetDisplay(FolderTypeAPSJF type)
        {
            switch (type)
            {
                case FolderTypeAPSJF.ProjectRelative: return "Project relative";
                case FolderTypeAPSJF.SiteFolderRelative: return "Site folder relative";
                case FolderTypeAPSJF.JobRelative: return "Job relative";
                case FolderTypeAPSJF.FolderRelative: return "Folder relative";
                default: return "Absolute";
            }
        }

        /// <summary>The base folder of a relative type ("" when not known).</summary>
        protected string GetBaseFolder(bool includeOwner)
        {
            switch (FolderType)
            {
                case FolderTypeAPSJF.SiteFolderRelative: return SiteConfigurationFolder.GetFolderPath(SiteFolderName);
                case FolderTypeAPSJF.ProjectRelative: return includeOwner ? m_projectFolder : string.Empty;
                case FolderTypeAPSJF.JobRelative: return includeOwner ? m_jobFolder : string.Empty;
                case FolderTypeAPSJF.FolderRelative: return includeOwner ? m_folder : string.Empty;
                default: return string.Empty;
            }
        }

        /// <summary>The absolute path; "" when a relative type's base is not known.</summary>
        protected string GetPath(bool includeOwner)
        {
            if (IsFolderTypeAbsolute)
                return PathText;
            string baseFolder = GetBaseFolder(includeOwner);
            return baseFolder.Length == 0 ? string.Empty : Path.Combine(baseFolder, PathText);
        }

        /// <summary>
        /// Stores an absolute path relative to the deepest allowed base folder that holds it (on a
        /// tie the current type wins), else as absolute.
        /// </summary>
        protected void SetPathAndTryScanForRelativeFolder(string absolutePath)
        {
            string path = Path.GetFullPath(absolutePath);
            // The owner's bases carry the current site folder name, so taking one keeps it.
            var bases = new List<(FolderTypeAPSJF Type, string SiteFolderName, string Folder)>
            {
                (FolderTypeAPSJF.FolderRelative, SiteFolderName, m_folder),
                (FolderTypeAPSJF.JobRelative, SiteFolderName, m_jobFolder),
                (FolderTypeAPSJF.ProjectRelative, SiteFolderName, m_projectFolder),
            };
            bases.AddRange(SiteConfigurationFolder.GetFolders().Select(f => (FolderTypeAPSJF.SiteFolderRelative, f.Name, f.Path)));

            var best = bases
                .Where(b => b.Folder.Length > 0)
                .Select(b => (b.Type, b.SiteFolderName, Folder: Path.GetFullPath(b.Folder).TrimEnd(s_separators)))
                .Where(b => path.Equals(b.Folder, s_pathComparison) || path.StartsWith(b.Folder + Path.DirectorySeparatorChar, s_pathComparison))
                .OrderByDescending(b => b.Folder.Length)
                .ThenBy(b => b.Type == FolderType && b.SiteFolderName == SiteFolderName ? 0 : 1)
                .FirstOrDefault();

            if (best.Folder == null)
            {
                FolderType = FolderTypeAPSJF.Absolute;
                PathText = path;
            }
            else
            {
                SiteFolderName = best.SiteFolderName;
                FolderType = best.Type;
                PathText = path.Substring(best.Folder.Length).TrimStart(s_separators);
            }
        }

        protected override void AddBusinessRules()
        {
            BusinessRules.AddRule(FolderTypeProperty, () => IsAllowed(FolderType) ? null : "The base folder of this folder type is not known.");
            BusinessRules.AddRule(SiteFolderNameProperty, () => IsFolderTypeSiteFolderRelative && SiteFolderName.Length == 0 ? "Site folder is required." : null);
            BusinessRules.AddRule(PathProperty, () =>
            {
                string text = PathText;
                if (text.Length == 0)
                    return null;
                if (text.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                    return PathProperty.FriendlyName + " holds characters a path can not have.";
                if (IsFolderTypeAbsolute != Path.IsPathRooted(text))
                    return PathProperty.FriendlyName + (IsFolderTypeAbsolute ? " must be an absolute path." : " must be relative to the base folder.");
                return null;
            });
        }

        protected override void OnPropertyChanged(string name)
        {
            base.OnPropertyChanged(name);
            if (name == nameof(FolderType))
            {
                base.OnPropertyChanged(nameof(IsFolderTypeAbsolute));
                base.OnPropertyChanged(nameof(IsFolderTypeSiteFolderRelative));
                base.OnPropertyChanged(nameof(IsFolderTypeRelative));
            }
        }
    }

    /// <summary>A file name setting; the host creates it with the folders it may be relative to.</summary>
    public class FileNameEditor : PathEditorBase<FileNameEditor>
    {
        public static readonly PropertyInfo<string> FileNameProperty = RegisterProperty<string>(nameof(FileName), "File name");

        FileNameEditor()
        {
        }

        public static FileNameEditor NewFileNameEditor(string projectFolder, string jobFolder, string folder)
        {
            var editor = new FileNameEditor();
            editor.Initialize(projectFolder, jobFolder, folder);
            return editor;
        }

        protected override PropertyInfo<string> PathProperty => FileNameProperty;

        public string FileName
        {
            get => GetProperty(FileNameProperty);
            set => SetProperty(FileNameProperty, value);
        }

        /// <summary>The absolute file path ("" with no file name).</summary>
        public string GetFilePathAPF() => FileName.Length == 0 ? string.Empty : GetPath(true);

        public string GetFilePathAF() => FileName.Length == 0 ? string.Empty : GetPath(false);

        /// <summary>The file's folder, or with no file name the base folder of the folder type.</summary>
        public string GetFolderPath()
        {
            string path = GetFilePathAPF();
            return path.Length > 0 ? Path.GetDirectoryName(path) : GetBaseFolder(true);
        }

        public void SetFileNameAndTryScanForRelativeFolder(string absolutePath) => SetPathAndTryScanForRelativeFolder(absolutePath);
    }

    /// <summary>A folder setting; the host creates it with the folders it may be relative to.</summary>
    public class FolderEditor : PathEditorBase<FolderEditor>
    {
        public static readonly PropertyInfo<string> FolderProperty = RegisterProperty<string>(nameof(Folder));

        FolderEditor()
        {
        }

        public static FolderEditor NewFolderEditor(string projectFolder, string jobFolder, string folder)
        {
            var editor = new FolderEditor();
            editor.Initialize(projectFolder, jobFolder, folder);
            return editor;
        }

        protected override PropertyInfo<string> PathProperty => FolderProperty;

        public string Folder
        {
            get => GetProperty(FolderProperty);
            set => SetProperty(FolderProperty, value);
        }

        /// <summary>The absolute folder (a relative type with no folder gives its base).</summary>
        public string GetFolderPathAPF() => GetPath(true);

        public string GetFolderPathAF() => GetPath(false);

        public void SetFolderAndTryScanForRelativeFolder(string absoluteFolder) => SetPathAndTryScanForRelativeFolder(absoluteFolder);
    }
}
