/*
 * Holds the state shared by all layout view models: the layout's Guid, the selected board, an
 * error flag, zoom and scroll positions, and the running test's type. Each of these setters raises
 * a property-changed notification only when the value differs. Create, Update and Finish are
 * called with the current test and, in this base, only copy its type into CurrentTestType. Derived
 * layouts supply SaveSettings and can raise RequestSettingsSave through OnRequestSettingsSave. A
 * static cache folder is shared by every layout instance, and CleanCache either creates it or
 * prunes files not accessed for more than 100 days.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Media;

using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Helpers;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.ViewClient.GUI.Events;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    /// <summary>
    /// Base class of the layouts ViewModels
    /// </summary>
    public abstract class LayoutViewModelBase : PageViewModelBase, Operators.ILayoutViewModel
    {
        #region Private Members

        private Guid m_LayoutId;
        /// <summary>
        /// Starts as null, so bindings see no board until one is assigned.
        /// </summary>
        private Board m_CurrentBoard = null;

        private bool m_ErrorOccurred;
        private double m_ZoomLevel;
        private double m_VerticalScrollOffset;
        private double m_HorizontalScrollOffset;
        private TestType m_CurrentTestType;

        #endregion

        #region Public Members

        /// <summary>
        /// Layout Id
        /// </summary>
        public Guid LayoutId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_LayoutId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The setter raises no event when the same Guid is written again, so a binding
                // that writes back an unchanged value fires nothing.
                if (value != m_LayoutId)
                {
                    m_LayoutId = value;
                    RaisePropertyChanged("LayoutId");
                }
            }
        }

        /// <summary>
        /// Currently selected board
        /// </summary>
        public Board CurrentBoard
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_CurrentBoard; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != m_CurrentBoard)
                {
                    m_CurrentBoard = value;
                    RaisePropertyChanged("CurrentBoard");
                }
            }
        }

        /// <summary>
        /// Gets the cache path
        /// </summary>
        public static string CachePath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Flat Fields", "Shared", Properties.Resources.ApplicationName, "Cache"); }
        }

        /// <summary>
        /// Exception Brush
        /// </summary>
        public Brush ExceptionBackground
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ThemeManager.RedBrush; }
        }

        /// <summary>
        /// Indicates if the layout has encountered an error
        /// and off the layouts are disabled
        /// </summary>
        public bool ErrorOccurred
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_ErrorOccurred; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != m_ErrorOccurred)
                {
                    m_ErrorOccurred = value;
                    RaisePropertyChanged("ErrorOccurred");
                }
            }
        }

        /// <summary>
        /// Zoom Level
        /// </summary>
        public double ZoomLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_ZoomLevel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // This is an exact double comparison. Because NaN != NaN is true, assigning NaN
                // again still raises a notification each time.
                if (value != m_ZoomLevel)
                {
                    m_ZoomLevel = value;
                    RaisePropertyChanged("ZoomLevel");
                }
            }
        }


        /// <summary>
        /// VerticalScrollOffset
        /// </summary>
        public double VerticalScrollOffset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_VerticalScrollOffset; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != m_VerticalScrollOffset)
                {
                    m_VerticalScrollOffset = value;
                    RaisePropertyChanged("VerticalScrollOffset");
                }
            }
        }

        /// <summary>
        /// HorizontalScrollOffset
        /// </summary>
        public double HorizontalScrollOffset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_HorizontalScrollOffset; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != m_HorizontalScrollOffset)
                {
                    m_HorizontalScrollOffset = value;
                    RaisePropertyChanged("HorizontalScrollOffset");
                }
            }
        }

        /// <summary>
        /// Currently running test type
        /// </summary>
        public TestType CurrentTestType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_CurrentTestType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != m_CurrentTestType)
                {
                    m_CurrentTestType = value;
                    RaisePropertyChanged("CurrentTestType");
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Occures when an plugin needs to save a setting on the LayoutSettings
        /// </summary>
        public event EventHandler<LayoutSettingsEventArgs> RequestSettingsSave;
        #endregion

        #region Protected Methods

        /// <summary>
        /// Invokes the RequestSettingsSave event
        /// </summary>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnRequestSettingsSave(LayoutSettingsEventArgs e)
        {
            // The null-conditional call makes raising the event with no subscribers a no-op. The
            // delegate is read once, so a handler removed mid-call does not cause a null
            // dereference.
            RequestSettingsSave?.Invoke(this, e);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Create
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Create(CliptestViewModel currentTest)
        {
            // A null currentTest throws here. An override that does not call the base leaves
            // CurrentTestType at its previous value.
            CurrentTestType = currentTest.Type;
        }

        /// <summary>
        /// Update
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Update(IEnumerable<ClipStatusViewModel> clips, CliptestViewModel currentTest)
        {
            // The clips are not used in the base class. Only the test type is refreshed on each
            // update.
            CurrentTestType = currentTest.Type;
        }

        /// <summary>
        /// Finish
        /// </summary>
        /// <param name="currentTest"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Finish(CliptestViewModel currentTest)
        {
            // Finish also refreshes the type, so CurrentTestType still matches the test after a
            // run ends.
            CurrentTestType = currentTest.Type;
        }

        /// <summary>
        /// Initializes a standard LayoutSetting
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void InitializeDefaultSettings()
        {
        }

        /// <summary>
        /// Returns the layout settings to be saved
        /// </summary>
        public abstract LayoutSettingsBase SaveSettings();

        /// <summary>
        /// Cleans the cache
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CleanCache()
        {
            // When the folder is missing, it is created and the method returns at once, since a
            // new folder holds nothing to prune.
            if (!Directory.Exists(CachePath))
            {
                Directory.CreateDirectory(CachePath);
                return;
            }

            // Only files directly in the cache folder are listed. Subfolders and their contents
            // are never examined.
            string[] files = Directory.GetFiles(CachePath);

            for (int i = 0; i < files.Length; i++)
            {
                string file = files[i];

                // The check runs inside a try for each file, so a file that is locked or vanishes
                // is silently skipped and the loop goes on with the rest.
                try
                {
                    // Using UTC for both the file time and now keeps time-zone and daylight-saving
                    // shifts from moving the cutoff.
                    DateTime time = File.GetLastAccessTimeUtc(file);

                    // The comparison is strict. For example, run at day 200, the cutoff is day
                    // 100: a file last accessed on day 99 is deleted, while one accessed exactly
                    // at the cutoff or on day 101 is kept.
                    if (time < DateTime.UtcNow.Subtract(TimeSpan.FromDays(100)))
                    {
                        File.Delete(file);
                    }
                }
                catch(Exception)
                {
                }
            }
        }

        #endregion
    }
}
