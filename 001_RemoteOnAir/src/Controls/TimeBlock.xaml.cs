using RemoteOnAir.OnAirCommands;
using SLMessageQueue2Lib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace RemoteOnAir.Controls
{
    using RemoteOnAir.Interfaces;
    /// <summary>
    /// Interaction logic for TimeBlock.xaml
    /// </summary>
    public partial class TimeBlock : OnAirItemBase, IActionProvider
    {
        public TimeBlock()
        {
            InitializeComponent();
            fillRequestList();
        }

        private void StorableUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.ToolTip = OnAirToolTipStorage.getToolTip(this.GetType().Name);
        }

        private void fillRequestList()
        {
            RequestsToOnAir.Add("Player.Video");
            RequestsToOnAir.Add("Player.Block");
            RequestsToOnAir.Add("Player.Time");
        }
        
        private bool parsePlayerVideoCmd(string cmd)
        {
            PlayerVideoCmdState cmdState = OnAirCmdParser.parsePlayerVideoCmd(cmd);

            if (cmdState == null || cmdState.m_videoType == PlayerVideoCmdState.VideoType.Unknown)
            {
                return false;
            }

            if (cmdState.m_videoType == PlayerVideoCmdState.VideoType.Empty)
            {
                resetState();
                return true;
            }

            TimeSpan durationTime = OnAirStringTimeUtil.convert(cmdState.m_durationTimeStr);
            TimeSpan playedTime = OnAirStringTimeUtil.convert(cmdState.m_playedTimeStr);

            // The value is negative when the played time exceeds the duration; that case is caught
            // by the comparison below.
            TimeSpan timeLeft = durationTime - playedTime;

            //Если прошедшее время меньше или равно длительности видео, то приложение показывает корректное значение,
            //иначе считаем, что видео проигрывается впервые (сначала) и выводим нулевые значения
            // When the played time has passed the duration, the clip is treated as just starting
            // again and shown as zero.
            if (TimeSpan.Compare(durationTime, playedTime) == -1)
            {
                m_playedTimeBlock.Text = "00:00:00";

                m_lastCmdProgressBar.Value = 0;
            }
            else
            {
                //берем strTime до "."
                m_playedTimeBlock.Text = OnAirStringTimeUtil.cutMilliSeconds(playedTime.ToString());

                // Guards against dividing by zero for a clip with no duration.
                if (durationTime.TotalMilliseconds == 0)
                {
                    m_lastCmdProgressBar.Value = 0;
                }
                else
                {
                    // Gives the played percentage, for example a duration of 200 s with 50 s left
                    // gives 75.
                    m_lastCmdProgressBar.Value = 100.0f - (timeLeft.TotalMilliseconds / durationTime.TotalMilliseconds)*100.0f;
                }
            }

            return true;
        }

        private bool parserPlayerBlockCmd(string cmd)
        {
            try
            {
                string curCmdSubstring = "Player.Block";
                int startPos = 0;
                int endPos = 0;

                //Пропускаем тег команды
                startPos = curCmdSubstring.Length + 1; //+ 1 = пробел между тегом и номером блока 
                // Each field is read up to the next space, so a command ending right after the
                // block duration throws, and the catch below reports it as invalid.
                endPos = cmd.IndexOf(" ", startPos);

                //Номер блока - не нужен, только проверяем, что он есть
                cmd.Substring(startPos, endPos - startPos);
                startPos = endPos + 1; //двигаем к след. парамеру - прошедшему времени

                //Вычитываем прошедшее время
                endPos = cmd.IndexOf(" ", startPos);
                string playedTimeCmdStr = cmd.Substring(startPos, endPos - startPos);
                startPos = endPos + 1; //двигаем к след параметру

                //Вычитываем длительность проигрываемого видео
                endPos = cmd.IndexOf(" ", startPos);
                string blockDurationTimeCmdStr = cmd.Substring(startPos, endPos - startPos);
                startPos = endPos + 1; //двигаем к след параметру

                //Переводим все в timeSpan для округления в более понятные количество часов, минут, секунд
                TimeSpan blockDurationTime = OnAirStringTimeUtil.convert(blockDurationTimeCmdStr);
                TimeSpan playedTime = OnAirStringTimeUtil.convert(playedTimeCmdStr);

                //Отображаем оставшееся время и продгрессбар его прохождения
                TimeSpan blockTimeLeftSpan = blockDurationTime - playedTime;
                
                //берем strTime до "."
                //Округляем mSecond-ы и все что после запятой
                m_timeLeftBlock.Text = OnAirStringTimeUtil.cutMilliSeconds(blockTimeLeftSpan.ToString());

                // Guards against dividing by zero for a block with no duration.
                if (blockDurationTime.TotalMilliseconds == 0)
                {
                    m_blockProgressBar.Value = 0;
                }
                else
                {
                    // Unlike the clip bar, this shows the remaining percentage, for example 300 s
                    // with 60 s played gives 80.
                    m_blockProgressBar.Value = (blockTimeLeftSpan.TotalMilliseconds / blockDurationTime.TotalMilliseconds)*100.0f;
                }
            }
            catch (Exception e)
            {
                return false;
            }

            return true;
        }

        protected override void resetStateInternal()
        {
            //Сбрасываем UI
            // Время остаток = Время на вершине блока = Текущее время = 00:00:00
            // Прогрессбары длительности и остатка времени = 0
            m_timeLeftBlock.Text = m_currTimeBlock.Text = m_playedTimeBlock.Text = "00:00:00";

            m_lastCmdProgressBar.Value = 0;
            m_blockProgressBar.Value = 0;
        }

        protected override void onFromOnAirCmdInternal(string cmd)
        {
            bool success = true;

            //Установить размеры файла для проигрываемого
            if (cmd.Contains("Player.Video"))
            {
                success = parsePlayerVideoCmd(cmd);
            } else if (cmd.Contains("Player.Time")) //на вершине текущего блока - отображает время
            {
                string time = OnAirCmdParser.parsePlayerTimeCmd(cmd);
                if (time == null)
                {
                    success = false;
                }
                else
                {
                    m_currTimeBlock.Text = OnAirStringTimeUtil.cutMilliSeconds(time);
                }
            } else if (cmd.Contains("Player.Block ")) //обновляет содержимое вкладки StateBlock
            {
                success = parserPlayerBlockCmd(cmd);
            }

            if (!success && OnAirCtrl != null)
            {
                OnAirCtrl.setErrorString(string.Format(StringResources.Err_OnAir_InvalidCmd, cmd));
            }
        } 

        protected override void setOnAirControlInternal(IOnAirControl onAirCtrl)
        {

        }

        protected override void onFromOnAirErrorInternal(string error, SLMSErrorCode errorCode, int resultCode)
        {
            resetState();
        }
        
        protected override void updateItemInternal()
        {
        }

        public List<ActionDesc> getActionsList()
        {
            return null;
        }

        public bool executeAction(string actionName)
        {
            return true;
        }

        private string m_providerName = "TimeBlock";
        public string ProviderName
        {
            get
            {
                return m_providerName;
            }
            set {

                // The event is raised before the name changes, so handlers receive the old name
                // first.
                OnAPNameChanged(m_providerName, value);
                m_providerName = value;
            }
        }

        public event OnAPNameChangedHandler APNameChanged;
        public event OnAPRemovedHandler APRemoved;

        protected void OnAPNameChanged(String oldName, String newName)
        {
            // Copied to a local first so that a handler removed on another thread cannot make the
            // call fail with a null reference.
            var handler = APNameChanged;
            if (handler != null)
            {
                handler(oldName, newName);
            }
        }
    }
}
