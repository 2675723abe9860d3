/*
 * Holds the workplace name edited on the settings screen and falls back to the machine name when
 * the value is blank.
 */
using System;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public class WorkplacesToActForViewModel : ViewModelBase
    {
        #region Fields

        private string _workplace;

        #endregion

        #region Properties

        public string Workplace
        {
            get { return _workplace; }
            set
            {
                if (value != _workplace)
                {
                    _workplace = value;
                    RaisePropertyChanged(nameof(Workplace));
                }
            }
        }

        #endregion

        #region Methods

        public string Save()
        {
            // IsNullOrWhiteSpace also covers the empty case, so a name such as "  " saves as the
            // machine name.
            if (!String.IsNullOrEmpty(Workplace) && !String.IsNullOrWhiteSpace(Workplace))
                return Workplace;
            return Environment.MachineName;
        }
        /// <summary>
        /// Only null or empty input is replaced here. A whitespace-only name stays shown until Save
        /// substitutes the machine name.
        /// </summary>
        public void Update(string workplace)
        {
            Workplace = workplace;
            if (String.IsNullOrEmpty(Workplace))
                Workplace = Environment.MachineName;
        }

        #endregion
    }
}
