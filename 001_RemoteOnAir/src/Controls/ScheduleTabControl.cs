using RemoteOnAir.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using RemoteOnAir.OnAirCommands;

namespace RemoteOnAir.Controls
{
    /// <summary>
    /// TabControl с вкладками редактирования папок эфира и расписания
    /// </summary>
	public class ScheduleTabControl : TabControl, IFolderTabControl
    {
        /// <summary>
        /// Counts the tabs refreshed in the current update run, and is used by endTabUpdate as the
        /// number of tabs to keep.
        /// </summary>
        private int m_folderCount = 0; //Количество папок
        private int m_firstFolderNum = 0; //Номер первой папки в пакете

        /// <summary>
        /// ID активного расписания (всего их два)
        /// </summary>
        public int ActiveSchedule
        {
            get { return m_activeSchedule; }
            set { m_activeSchedule = value; }
        }

        /// <summary>
        /// Текущая позиция клипо в расписании
        /// </summary>
        public int EditPos
        {
            get { return m_editPos; }
            set { m_editPos = value; }
        }

        /// <summary>
        /// Событие выполнения команды, приходящее с элементов вкладок
        /// </summary>
        public event OnCmdFromTabHandler OnCmdFromTab;

        private int m_activeSchedule = 0;
        private int m_editPos = 0;

        public void executeCmd(string cmd)
        {
            //Раскрываем событие в расчете на будущее, когда мы захотим следить за действиями пользователя и сообщать о них оператору
            if (OnCmdFromTab != null)
            {
                OnCmdFromTab(cmd);
            }
        }

        /// <summary>
        /// Начинает обновление вкладок, как только будет получена информация обо всех вкладках,
        /// которые не обновились - вызывается endTabUpdate для их удаления
        /// </summary>
        /// <param name="firstTabNum"></param>
        public void beginTabUpdate(int firstTabNum)
        {
            // Tab index equals folder number minus this first number, so tab 0 always shows the
            // first folder of the run.
            m_firstFolderNum = firstTabNum;
            m_folderCount = 0;
        }

        /// <summary>
        /// Удаляем те вкладки, которые не были обновлены в ходе полуения информации по команде Folder.Info
        /// </summary>
        public void endTabUpdate()
        {
            // Everything from position m_folderCount onward is removed, which keeps only the tabs
            // refreshed in this run.
            for (int tabCount = this.Items.Count, currTab = m_folderCount; currTab < tabCount; ++currTab)
            {
                // The index stays fixed because each removal shifts the next tab into that
                // position.
                Items.RemoveAt(m_folderCount);
            }
        }
        /// <summary>
        /// Обновление (вкладки отвечающей за) Schedule
        /// </summary>
        /// <param name="cmdState"></param>
        /// <returns></returns>
        public bool updateTab(FolderInfoCmdState cmdState)
        {
            if (cmdState.m_folderType != FolderInfoCmdState.FolderType.Schedules)
            {
                return false; //В эту вкладку приходит только Schedule
            }

            if (cmdState.m_number < m_firstFolderNum)
            {
                return false; //что-то пошло не так, последний FolderInfo указал, что первая вкладка - m_firstFolderNum
            }

            int tabIndex = cmdState.m_number - m_firstFolderNum;
            ScheduleTab tab = null;
            // A new tab is always appended at the end, so folders arriving out of order or with
            // gaps land at the wrong index.
            if (tabIndex >= this.Items.Count)//Добавляем новую вкладку
            {
                tab = new ScheduleTab();
                Items.Add(tab);
            }
            else //Вкладка уже есть - берем по индексу ее
            {
                tab = this.Items[tabIndex] as ScheduleTab;
                if (tab == null)//кто-то добавил у нас некорректную вкладку - нарушил иерархию - так быть не должно
                {
                    return false;
                }
            }

            // The count is raised before setFolderParams runs, so a tab still counts as refreshed
            // even when that call fails.
            m_folderCount++;

            //Перерисовываем данные на вкладке
            return tab.setFolderParams(cmdState);
        }

        /// <summary>
        /// См. Folder.Info Type = 1 - информация о файле в FolderInfo Type = 1
        /// </summary>
        /// <param name="cmdState"></param>
        /// <returns></returns>
        public bool updateFile(FileInfoCmdState cmdState)
        {
            if (cmdState.m_fileType != FolderInfoCmdState.FolderType.Schedules)
            {
                return false; //В эту вкладку приходит только Schedule
            }

            if (cmdState.m_folderNumber < m_firstFolderNum)
            {
                return false; //что-то пошло не так, последний FolderInfo указал, что первая вкладка - m_firstFolderNum
            }

            int tabIndex = cmdState.m_folderNumber - m_firstFolderNum;

            // A file for a folder that has no tab yet is rejected and is not kept for later.
            if (tabIndex >= this.Items.Count)//Такой вкладки нет
            {
                return false;
            }

            ScheduleTab tab = this.Items[tabIndex] as ScheduleTab;
            if (tab == null)//кто-то добавил у нас некорректную вкладку - нарушил иерархию - так быть не должно
            {
                return false;
            }

            //Добавляем файлы
            return tab.addFile(cmdState);
        }
	}
}
