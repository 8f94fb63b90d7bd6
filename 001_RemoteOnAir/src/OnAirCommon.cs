/*
 * Supplies the application's localized text and parses the time codes it exchanges.
 * StringResources has one static read-only property per message, and each looks its key up in the
 * current WPF application's resources on every read, so nothing is cached and a resource replaced
 * at runtime is picked up on the next read. OnAirStringTimeUtil turns an
 * "hours:minutes:seconds.fraction" string into a TimeSpan, returning a zero span instead of
 * throwing when the text does not fit. It can also strip everything from the last period onward.
 */
using System;
using System.Windows;
using System.Xml.Serialization;

namespace RemoteOnAir {
    /// <summary>
    /// 文字列リソースアクセスクラス
    /// </summary>
    class StringResources {
        /// <summary>
        /// Every getter follows this pattern. FindResource searches the application's resources by
        /// key and throws ResourceReferenceKeyNotFoundException when the key is missing, and the
        /// cast throws InvalidCastException if the entry is not a string. Each key must therefore
        /// exist in the loaded resources as a string. Application.Current must be set, so these
        /// properties can only be read once a WPF Application has been created.
        /// </summary>
        public static string Tooltip_OnAir_AliasExist {
            get { return (string)Application.Current.FindResource("Tooltip_OnAir_AliasExist"); }
        }
        public static string Tooltip_OnAir_QueueExist {
            get { return (string)Application.Current.FindResource("Tooltip_OnAir_QueueExist"); }
        }
        public static string Tooltip_OnAir_AliasEmpty {
            get { return (string)Application.Current.FindResource("Tooltip_OnAir_AliasEmpty"); }
        }
        public static string Tooltip_OnAir_QueueEmpty {
            get { return (string)Application.Current.FindResource("Tooltip_OnAir_QueueEmpty"); }
        }
        public static string Tooltip_OnAir_NumEmpty {
            get { return (string)Application.Current.FindResource("Tooltip_OnAir_NumEmpty"); }
        }
        public static string Tooltip_OnAir_NumDigitOnly {
            get { return (string)Application.Current.FindResource("Tooltip_OnAir_NumDigitOnly"); }
        }
        public static string Tooltip_OnAir_NumOverflow {
            get { return (string)Application.Current.FindResource("Tooltip_OnAir_NumOverflow"); }
        }
        public static string Err_OnAir_ValidationFail {
            get { return (string)Application.Current.FindResource("Err_OnAir_ValidationFail"); }
        }
        public static string Tooltip_OnAir_HostEmpty {
            get { return (string)Application.Current.FindResource("Tooltip_OnAir_HostEmpty"); }
        }
        public static string Status_Connected {
            get { return (string)Application.Current.FindResource("Status_Connected"); }
        }
        public static string Status_Disconnected {
            get { return (string)Application.Current.FindResource("Status_Disconnected"); }
        }
        public static string Status_Connect {
            get { return (string)Application.Current.FindResource("Status_Connect"); }
        }
        public static string Status_Disconnect {
            get { return (string)Application.Current.FindResource("Status_Disconnect"); }
        }
        public static string Err_Queue_CreationFail {
            get { return (string)Application.Current.FindResource("Err_Queue_CreationFail"); }
        }
        public static string Err_OnAir_ConnectionFail {
            get { return (string)Application.Current.FindResource("Err_OnAir_ConnectionFail"); }
        }
        public static string Err_OnAir_MachineError {
            get { return (string)Application.Current.FindResource("Err_OnAir_MachineError"); }
        }
        public static string Err_OnAir_QueueError {
            get { return (string)Application.Current.FindResource("Err_OnAir_QueueError"); }
        }
        public static string Err_OnAir_NoQueue {
            get { return (string)Application.Current.FindResource("Err_OnAir_NoQueue"); }
        }
        public static string Err_OnAir_UnknownCOMError {
            get { return (string)Application.Current.FindResource("Err_OnAir_UnknownCOMError"); }
        }
        public static string Err_OnAir_UnknownError {
            get { return (string)Application.Current.FindResource("Err_OnAir_UnknownError"); }
        }
        public static string Err_OnAir_InvalidCmd {
            get { return (string)Application.Current.FindResource("Err_OnAir_InvalidCmd"); }
        }
        public static string Err_OnAir_NoRegistration {
            get {return (string)Application.Current.FindResource("Err_OnAir_NoRegistration");}
        }
        public static string Header_TitleBtn_1 {
            get { return (string)Application.Current.FindResource("Header_TitleBtn_1"); }
        }
        public static string Header_TitleBtn_2 {
            get { return (string)Application.Current.FindResource("Header_TitleBtn_2"); }
        }
        public static string Header_TitleBtn_3 {
            get { return (string)Application.Current.FindResource("Header_TitleBtn_3"); }
        }
        public static string Header_Dlg_HostOpen {
            get { return (string)Application.Current.FindResource("Header_Dlg_HostOpen"); }
        }
        /// <summary>
        /// The property name and the key differ here and in the next two properties: Version reads
        /// VersionInfoStr_1, Company reads VersionInfoStr_2 and About reads VersionInfoStr_3, so
        /// renaming one side does not rename the other.
        /// </summary>
        public static string Version {
            get { return (string)Application.Current.FindResource("VersionInfoStr_1"); }
        }
        public static string Company {
            get { return (string)Application.Current.FindResource("VersionInfoStr_2"); }
        }
        public static string About {
            get { return (string)Application.Current.FindResource("VersionInfoStr_3"); }
        }
        public static string Menu_MainWnd_Save {
            get { return (string)Application.Current.FindResource("Menu_MainWnd_Save"); }
        }
        public static string Menu_MainWnd_SaveAs {
            get { return (string)Application.Current.FindResource("Menu_MainWnd_SaveAs"); }
        }
        /// <summary>
        /// The key string must match the dictionary entry character for character, including its
        /// spelling, and it is independent of the property name.
        /// </summary>
        public static string Resistry_Config_Path {
            get { return (string)Application.Current.FindResource("Resistry_Config_Path"); }
        }
        public static string Qst_MainWnd_SaveNewFile {
            get { return (string)Application.Current.FindResource("Qst_MainWnd_SaveNewFile"); }
        }
        public static string Qst_MainWnd_SaveChanges {
            get { return (string)Application.Current.FindResource("Qst_MainWnd_SaveChanges"); }
        }
        public static string Tooltip_MainWnd_AlignLeft {
            get { return (string)Application.Current.FindResource("Tooltip_MainWnd_AlignLeft"); }
        }
        public static string Tooltip_MainWnd_AlignCenter {
            get { return (string)Application.Current.FindResource("Tooltip_MainWnd_AlignCenter"); }
        }
        public static string Tooltip_MainWnd_AlignRight {
            get { return (string)Application.Current.FindResource("Tooltip_MainWnd_AlignRight"); }
        }
        public static string Tooltip_MainWnd_AlignTop {
            get { return (string)Application.Current.FindResource("Tooltip_MainWnd_AlignTop"); }
        }
        public static string Tooltip_MainWnd_AlignMiddle {
            get { return (string)Application.Current.FindResource("Tooltip_MainWnd_AlignMiddle"); }
        }
        public static string Tooltip_MainWnd_AlignBottom {
            get { return (string)Application.Current.FindResource("Tooltip_MainWnd_AlignBottom"); }
        }
        public static string Qst_MainWnd_RemoveOneOnAir {
            get { return (string)Application.Current.FindResource("Qst_MainWnd_RemoveOneOnAir"); }
        }
        public static string Qst_MainWnd_RemoveAllOnAir {
            get { return (string)Application.Current.FindResource("Qst_MainWnd_RemoveAllOnAir"); }
        }
        public static string Title_MainWnd_ApplicationName {
            get { return (string)Application.Current.FindResource("Title_MainWnd_ApplicationName"); }
        }
        public static string Title_OnAirDlg_Config {
            get { return (string)Application.Current.FindResource("Title_OnAirDlg_Config"); }
        }
        public static string Tooltip_Advertinserion {
            get { return (string)Application.Current.FindResource("Tooltip_Advertinserion"); }
        }
        public static string Tooltip_Time {
            get { return (string)Application.Current.FindResource("Tooltip_Time"); }
        }
        public static string Tooltip_FullVideoSmall {
            get { return (string)Application.Current.FindResource("Tooltip_FullVideoSmall"); }
        }
        public static string Tooltip_FullVideoLarge {
            get { return (string)Application.Current.FindResource("Tooltip_FullVideoLarge"); }
        }
        public static string Tooltip_TitlesSmall {
            get { return (string)Application.Current.FindResource("Tooltip_TitlesSmall"); }
        }
        public static string Tooltip_TitlesLarge {
            get { return (string)Application.Current.FindResource("Tooltip_TitlesLarge"); }
        }
        public static string Tooltip_Audio {
            get { return (string)Application.Current.FindResource("Tooltip_Audio"); }
        }
        public static string Cmb_AllOnAirs {
            get { return (string)Application.Current.FindResource("Cmb_AllOnAirs"); }
        }
        public static string Cmb_AllBlocks {
            get { return (string)Application.Current.FindResource("Cmb_AllBlocks"); }
        }
        public static string Msg_LangChange {
            get { return (string)Application.Current.FindResource("Msg_LangChange"); }
        }
        public static string Title_ReadOnly {
            get { return (string)Application.Current.FindResource("Title_ReadOnly"); }
        }
        public static string Tooltip_Schedule {
            get { return (string)Application.Current.FindResource("Tooltip_Schedule"); }
        }
        public static string Tooltip_ScheduleEdit {
            get { return (string)Application.Current.FindResource("Tooltip_ScheduleEdit"); }
        }
        public static string ProgramDescription {
            get { return (string)Application.Current.FindResource("ProgramDescription"); }
        }
        public static string FileDlg_Filter {
            get { return (string)Application.Current.FindResource("FileDlg_Filter"); }
        }
        public static string FileDlg_Icon_Filter {
            get { return (string)Application.Current.FindResource("FileDlg_Icon_Filter"); }
        }
        //追加情報ダイアログ
        public static string AboutDialog_AddInfo_AddInfo {
            get { return (string)Application.Current.FindResource("AboutDialog_AddInfo_AddInfo"); }
        }
        public static string AboutDialog_AddInfo_Button {
            get { return (string)Application.Current.FindResource("AboutDialog_AddInfo_Button"); }
        }
        public static string AboutDialog_AddInfo_Caption {
            get {return (string)Application.Current.FindResource("AboutDialog_AddInfo_Caption");}
        }
        //コンテキストメニュー
        public static string CtxMenu_ShowConfigurationDlg {
            get { return (string)Application.Current.FindResource("CtxMenu_ShowConfigurationDlg"); }
        }
    }

    /// <summary>
    /// ON AIRのフォーマットにしたがうタイムコードを処理するクラス
    /// </summary>
    static class OnAirStringTimeUtil {
        /// <summary>
        /// 時間文字列をTimeSpanに変換する。変換できない場合はTimeSpan(0,0,0,0)を返す。
        /// </summary>
        public static TimeSpan convert(string timeStr) {
            // Any exception inside is swallowed by the catch below and turns into a zero span,
            // whether it comes from a null argument, a non-numeric field or a TimeSpan out of
            // range, so callers cannot tell a bad string from a real zero.
            try {
                // iStartSearchPos marks where the current field begins; each stage moves it just
                // past the separator it found, and the next search starts from there.
                int iStartSearchPos = 0;
                int iResultPos;
                // 最初のコロンを探す
                iResultPos = timeStr.IndexOf(":");
                // A missing separator at any stage ends parsing early with a zero span rather than
                // guessing the missing fields; for example, "12:34" has no second colon and
                // returns zero.
                if (iResultPos == -1) return new TimeSpan();
                // The hours field is everything before the first colon. int.Parse accepts
                // surrounding whitespace and a leading sign, so " 1" and "-1" are read, while an
                // empty field such as ":02:03.4" throws and yields zero.
                int iHours = int.Parse(timeStr.Substring(iStartSearchPos, iResultPos - iStartSearchPos));  //時
                //２つ目のコロンを探す
                iStartSearchPos = iResultPos + 1;
                iResultPos = timeStr.IndexOf(":", iStartSearchPos);
                if (iResultPos == -1) return new TimeSpan();
                // Values are not checked against 59; the TimeSpan constructor carries overflow
                // upward, so "0:75:00.0" becomes 1 hour 15 minutes.
                int iMinutes = int.Parse(timeStr.Substring(iStartSearchPos, iResultPos - iStartSearchPos));//分
                //ピリオドを探す
                iStartSearchPos = iResultPos + 1;
                iResultPos = timeStr.IndexOf(".", iStartSearchPos);
                if (iResultPos == -1) return new TimeSpan();
                // Seconds run from the second colon to the first period after it; a string like
                // "1:2:3:4.5" leaves "3:4" here, int.Parse throws and the result is zero.
                int iSeconds = int.Parse(timeStr.Substring(iStartSearchPos, iResultPos - iStartSearchPos));//秒
                //ミリ秒
                iStartSearchPos = iResultPos + 1;
                // Everything after that period is read as a whole number of milliseconds, not as a
                // decimal fraction: "01:02:03.450" gives 450 ms but "01:02:03.5" gives 5 ms. A
                // second period in the tail makes the parse fail.
                int iMilliSeconds = int.Parse(timeStr.Substring(iStartSearchPos));
                // Traced through, "01:02:03.450" yields hours 1, minutes 2, seconds 3 and
                // milliseconds 450, which is a span of 1:02:03.4500000; days are always passed as
                // 0.
                return new TimeSpan(0, iHours, iMinutes, iSeconds, iMilliSeconds);
            } catch (Exception) {
                return new TimeSpan();
            }
        }
        /// <summary>
        /// 信頼性のないところで長さを切る
        /// </summary>
        public static string cutMilliSeconds(string time) {
            // The search is for the last period, so earlier periods are kept: "1.5.30" becomes
            // "1.5" and "12:34:56.789" becomes "12:34:56".
            int index = time.LastIndexOf(".");
            // With no period the cut point is the full length, so the string comes back unchanged.
            // Unlike convert, this method does not catch a null argument, so null throws here.
            if (index == -1) index = time.Length;
            // The period itself is dropped along with the digits after it.
            return time.Substring(0, index);
        }
    }
}
