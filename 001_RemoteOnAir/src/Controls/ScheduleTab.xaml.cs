/*
 * Shows one Schedules folder as a tab. A Folder.Info reply sets its header, path and folder
 * number, and Folder.FileInfo replies fill the file list bound to FolderDesc.Files. Buttons choose
 * whether a double-clicked file is inserted at the edit position or replaces the active schedule.
 * That command, like a refresh request, goes up through the parent ScheduleTabControl's
 * executeCmd.
 */
using RemoteOnAir.Helpers;
using RemoteOnAir.OnAirCommands;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RemoteOnAir.Controls
{
    /// <summary>
    /// Представление папки Schedule на вкладке Schedule 
    /// </summary>
    public partial class ScheduleTab : TabItem
    {
        public ScheduleFolderDesc FolderDesc { get { return m_folderDesc; } }

        private ScheduleFolderDesc m_folderDesc = new ScheduleFolderDesc();

        public ScheduleTab()
        {
            InitializeComponent();

            // The list is bound to the collection, so addFile and Clear update the view directly.
            FileList.ItemsSource = FolderDesc.Files;
            FileList.IsSynchronizedWithCurrentItem = true;
        }
        
        /// <summary>
        /// Установка параметров папки в заголовок вкладки
        /// </summary>
        /// <param name="cmdState"></param>
        /// <returns></returns>
        public bool setFolderParams(FolderInfoCmdState cmdState)
        {
            if (cmdState == null || cmdState.m_folderType != FolderInfoCmdState.FolderType.Schedules)
            {
                return false;
            }

            //Изменений нет - обновлять нечего
            if (FolderDesc.EditId == cmdState.m_editId)
            {
                return false;
            }

            // The edit id is stored before the XML is read, so if loading fails, a later reply
            // with the same id is treated as unchanged and returns false.
            FolderDesc.EditId = cmdState.m_editId;

            XmlDocument doc = new XmlDocument();
            // With no resolver, the document loads without fetching external DTDs or entities.
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(cmdState.m_folderInfoXml);
                
                // The root element's name attribute becomes the tab header; a missing attribute
                // gives an empty header.
                Header = doc.DocumentElement.GetAttribute("name");
                string path = doc.DocumentElement.GetAttribute("path");
                //Если test7\\Schedules - обрезаем до test7
                if (!string.IsNullOrEmpty(path))
                {
                    FolderDesc.Path = System.IO.Path.GetDirectoryName(path);
                }
                else
                {
                    FolderDesc.Path = "";
                }

                FolderDesc.FolderNumber = cmdState.m_number;
            }
            catch (XmlException e)
            {
                return false;
            }
            catch
            {
                return false;
            }

            // Returning true tells the caller the folder changed, which makes ScheduleEditBlock
            // queue Folder.FileInfo requests for its files.
            return true;
        }

        /// <summary>
        /// Добавляет файл, описанный в cmdState в список файлов
        /// </summary>
        /// <param name="cmdState">информация о файле</param>
        /// <returns></returns>
        public bool addFile(FileInfoCmdState cmdState)
        {
            if (cmdState == null || cmdState.m_fileType != FolderInfoCmdState.FolderType.Schedules)
            {
                return false;
            }

            // File number 0 starts a new listing, so the old files are dropped and the rest are
            // appended in arrival order.
            if (cmdState.m_fileNumber == 0)
            {
                FolderDesc.Files.Clear();
            }

            FileDesc filedesc = new FileDesc();
            filedesc.FromFileInfoCmdState(cmdState);

            FolderDesc.Files.Add(filedesc);

            return true;
        }

        private void BtnInsertClick(object sender, RoutedEventArgs e)
        {
            //Переключаем в результате какой команды включаем/добавляем эфир - вставка/добавление файла
            FolderDesc.InsertMode = true;
        }

        private void BtnReplaceClick(object sender, RoutedEventArgs e)
        {
            //Переключаем в результате какой команды включаем/добавляем эфир - вставка/добавление файла
            FolderDesc.InsertMode = false;
        }

        /// <summary>
        /// Перезапрашивает содержимое папки Schedule
        /// </summary>
        private void BtnRefreshClick(object sender, RoutedEventArgs e)
        {
            ScheduleTabControl pC = (Parent as ScheduleTabControl);
            if (pC != null)
            {
                // Asks OnAir to refresh this folder by its number in the current round, e.g.
                // "Folder.Refresh 2". Nothing is sent when the parent is not a ScheduleTabControl.
                pC.executeCmd(string.Format("Folder.Refresh {0}", FolderDesc.FolderNumber));
            }
        }

        /// <summary>
        /// Выполняет команду добавления/вставки файла в эфир в результате двойного клика на имени файла
        /// </summary>
        private void FileList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The click may land on text inside an item, so the visual tree is walked up to the
            // enclosing ListViewItem; clicks outside any item find none and do nothing.
            ListViewItem lvi = VisualTreeOperationHelper.FindVisualParent<ListViewItem, ListViewItem>(e.OriginalSource as DependencyObject);

            if (lvi != null)
            {
                FileDesc fileDesc = lvi.Content as FileDesc;
                if (fileDesc != null)
                {
                    // With Path "test7" and file name "a.xml", the full name is "test7\a.xml".
                    string filename = FolderDesc.Path + "\\" + fileDesc.FileName;

                    ScheduleTabControl pC = (Parent as ScheduleTabControl);
                    if (pC != null)
                    {
                        if (FolderDesc.InsertMode)
                        {
                            // Insert mode sends the active schedule, edit position and file, e.g.
                            // "Shedule.InsertFromFile 1 5 test7\a.xml"; replace mode leaves out
                            // the position.
                            pC.executeCmd(string.Format("Shedule.InsertFromFile {0} {1} {2}", pC.ActiveSchedule, pC.EditPos, filename));
                        }
                        else
                        {
                            pC.executeCmd(string.Format("Shedule.ReadFromFile {0} {1}", pC.ActiveSchedule, filename));
                        }
                    }
                }
            }
        }
    }
}
