/*
 * Exposes bitmaps from the running WPF application's resources as static properties, each reading
 * the resource whose key equals the property name and casting it to BitmapImage. Nothing is
 * cached, so every read repeats the lookup, and the resources must already be loaded into the
 * application, e.g. through its resource dictionaries, before any property is read.
 */
using System.Windows.Media.Imaging;
using System.Windows;

namespace RemoteOnAir.Resources
{
    /// <summary>
    /// Has no fields or instance members, and with no access modifier the class is internal;
    /// callers use the static getters without creating an instance.
    /// </summary>
    class BitmapResources
    {
        #region Manager bitmap's sources
        /// <summary>
        /// Each property name must equal its key string. Renaming only one side still compiles, but
        /// the getter then throws ResourceNotFoundException when it runs.
        /// </summary>
        internal static BitmapImage Bitmap_Arright
        {
            get
            {
                // Application.Current is null when no WPF Application object has been created,
                // e.g. in a test runner, and this then throws NullReferenceException before any
                // lookup.
                return (BitmapImage)Application.Current.FindResource("Bitmap_Arright");
            }
        }

        /// <summary>
        /// FindResource on the Application searches the application's resource dictionaries and
        /// then system resources; element-level resources take no part.
        /// </summary>
        internal static BitmapImage Bitmap_Insert
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Insert");
            }
        }


        /// <summary>
        /// The explicit cast, rather than as, makes a resource of another type fail at once with
        /// InvalidCastException instead of handing callers null.
        /// </summary>
        internal static BitmapImage Bitmap_Next
        {

            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Next");
            }
        }

        /// <summary>
        /// Nothing is kept between calls, so a caller that reads the same image many times, for
        /// example per list row, repeats the dictionary lookup each time.
        /// </summary>
        internal static BitmapImage Bitmap_Hand
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Hand");
            }
        }

        /// <summary>
        /// Bitmap_TimePause and Bitmap_TimeStart are separate keys; choosing which one to show is
        /// left to callers.
        /// </summary>
        internal static BitmapImage Bitmap_TimePause
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_TimePause");
            }
        }

        internal static BitmapImage Bitmap_TimeStart
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_TimeStart");
            }
        }

        /// <summary>
        /// Bitmap_Logo and Bitmap_Nologo are likewise independent, and each getter fails on its own
        /// if its key is missing.
        /// </summary>
        internal static BitmapImage Bitmap_Logo
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Logo");
            }
        }

        internal static BitmapImage Bitmap_Nologo
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Nologo");
            }
        }

        /// <summary>
        /// String keys are compared exactly, so the capitalisation in Bitmap_TitleOn versus
        /// Bitmap_Notitle must match the resource definitions letter for letter.
        /// </summary>
        internal static BitmapImage Bitmap_TitleOn
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_TitleOn");
            }
        }

        internal static BitmapImage Bitmap_Notitle
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Notitle");
            }
        }

        internal static BitmapImage Bitmap_Pict1
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Pict1");
            }
        }

        internal static BitmapImage Bitmap_Pict2
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Pict2");
            }
        }

        /// <summary>
        /// Bitmap_Video1 to Bitmap_Video6 are six unrelated keys with no indexer, so adding another
        /// numbered image needs both a new resource and a new property.
        /// </summary>
        internal static BitmapImage Bitmap_Video1
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Video1");
            }
        }

        internal static BitmapImage Bitmap_Video2
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Video2");
            }
        }

        internal static BitmapImage Bitmap_Video3
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Video3");
            }
        }

        internal static BitmapImage Bitmap_Video4
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Video4");
            }
        }

        internal static BitmapImage Bitmap_Video5
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Video5");
            }
        }

        internal static BitmapImage Bitmap_Video6
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Video6");
            }
        }

        /// <summary>
        /// Underscores inside a name, as in Bitmap_G_Picture and Bitmap_G_R_Blue, are part of the
        /// key string itself.
        /// </summary>
        internal static BitmapImage Bitmap_G_Picture
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_G_Picture");
            }
        }

        internal static BitmapImage Bitmap_Film
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Film");
            }
        }

        internal static BitmapImage Bitmap_G_R_Blue
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_G_R_Blue");
            }
        }

        internal static BitmapImage Bitmap_Crossfade
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Crossfade");
            }
        }

        internal static BitmapImage Bitmap_AlphaFilm
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_AlphaFilm");
            }
        }

        internal static BitmapImage Bitmap_AlphaPicture
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_AlphaPicture");
            }
        }

        internal static BitmapImage Bitmap_TScript
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_TScript");
            }
        }

        /// <summary>
        /// Bitmap_Wav, Bitmap_Mic, Bitmap_NoMic and Bitmap_NoWav use the same getter shape; their
        /// order here has no effect on lookup.
        /// </summary>
        internal static BitmapImage Bitmap_Wav
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Wav");
            }
        }

        internal static BitmapImage Bitmap_Mic
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Mic");
            }
        }

        internal static BitmapImage Bitmap_NoMic
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_NoMic");
            }
        }

        internal static BitmapImage Bitmap_NoWav
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_NoWav");
            }
        }

        /// <summary>
        /// Bitmap_Sigin1 and Bitmap_Sigout1 carry a numeral that is part of the key, though neither
        /// has a numbered sibling here.
        /// </summary>
        internal static BitmapImage Bitmap_Sigin1
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Sigin1");
            }
        }

        internal static BitmapImage Bitmap_Sigout1
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Sigout1");
            }
        }

        internal static BitmapImage Bitmap_SigoutOff
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_SigoutOff");
            }
        }

        internal static BitmapImage Bitmap_SigoutOn
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_SigoutOn");
            }
        }

        internal static BitmapImage Bitmap_SigoutPulse
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_SigoutPulse");
            }
        }

        internal static BitmapImage Bitmap_Messout
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Messout");
            }
        }

        internal static BitmapImage Bitmap_SandClock
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_SandClock");
            }
        }

        /// <summary>
        /// The TitleObj keys (Abort, Load, Stop, Start, Wait) and the TitleObjGroup keys further
        /// down use different prefixes, so a resource defined for one cannot satisfy the other.
        /// </summary>
        internal static BitmapImage Bitmap_TitleObjAbort
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_TitleObjAbort");
            }
        }

        internal static BitmapImage Bitmap_TitleObjLoad
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_TitleObjLoad");
            }
        }

        internal static BitmapImage Bitmap_TitleObjStop
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_TitleObjStop");
            }
        }

        internal static BitmapImage Bitmap_TitleObjStart
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_TitleObjStart");
            }
        }

        internal static BitmapImage Bitmap_TitleObjWait
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_TitleObjWait");
            }
        }

        internal static BitmapImage Bitmap_ChangeSchedule
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_ChangeSchedule");
            }
        }

        internal static BitmapImage Bitmap_Reblock
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Reblock");
            }
        }

        internal static BitmapImage Bitmap_Rescript
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Rescript");
            }
        }

        internal static BitmapImage Bitmap_Comment
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Comment");
            }
        }

        internal static BitmapImage Bitmap_TitleObjGroupAbort
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_TitleObjGroupAbort");
            }
        }

        internal static BitmapImage Bitmap_TitleObjGroupStart
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_TitleObjGroupStart");
            }
        }

        internal static BitmapImage Bitmap_TitleObjGroupStop
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_TitleObjGroupStop");
            }
        }

        internal static BitmapImage Bitmap_WaitAll
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_WaitAll");
            }
        }

        /// <summary>
        /// The lower-case suffix is part of the key and must be written exactly so, because string
        /// resource keys do not match ignoring case.
        /// </summary>
        internal static BitmapImage Bitmap_Arright_green
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_Arright_green");
            }
        }

        /// <summary>
        /// Bitmap_MarkStart and Bitmap_MarkStop close the region. A new image needs a resource
        /// definition and a getter with the same key text.
        /// </summary>
        internal static BitmapImage Bitmap_MarkStart
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_MarkStart");
            }
        }

        internal static BitmapImage Bitmap_MarkStop
        {
            get
            {
                return (BitmapImage)Application.Current.FindResource("Bitmap_MarkStop");
            }
        }
        #endregion
    }
}
