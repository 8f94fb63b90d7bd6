using System.Windows;
using System.Collections.ObjectModel;

namespace RemoteOnAir.Controls
{
    /// <summary>
    /// Часть пакета команд OnAir, описывающая содержимое папки при редактировании Эфира
    /// </summary>
    public class ScheduleFolderDesc : DependencyObject
    {
        /// <summary>
        /// The default of true means a double-click inserts at the edit position unless replace
        /// mode is chosen.
        /// </summary>
        public static readonly DependencyProperty InsertModeProperty = DependencyProperty.Register("InsertMode", typeof(bool), typeof(ScheduleFolderDesc), new PropertyMetadata(true)) ;

        /// <summary>
        /// Вставлять ли содержимое папки в эфир, или заменять эфир им
        /// </summary>
        public bool InsertMode
        {
            get { return (bool)GetValue(InsertModeProperty); }
            set { SetValue(InsertModeProperty, value); }
        }

        /// <summary>
        /// Содержимое директории
        /// </summary>
        public ObservableCollection<FileDesc> Files { get { return m_files; } }

        private ObservableCollection<FileDesc> m_files = new ObservableCollection<FileDesc>();

        /// <summary>
        /// Номер папки в пакете
        /// </summary>
        public int FolderNumber
        {
            get { return m_folderNumber; }
            set { m_folderNumber = value; }
        }

        /// <summary>
        /// Id сетки
        /// </summary>
        public int EditId
        {
            // Holds the id last applied to this folder; a Folder.Info that repeats it makes no
            // change to the tab.
            get { return m_editId; }
            set { m_editId = value; }
        }

        /// <summary>
        /// Полный путь до папки
        /// </summary>
        public string Path
        {
            // Holds the directory above the folder path sent by the server, and file names are
            // joined onto it.
            get { return m_path; }
            set { m_path = value; }
        }
        
        private int m_folderNumber = 0;
        private int m_editId = 0;
        private string m_path = "";
    }
}
