using System;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using System.Xml.Serialization;

#pragma warning disable CS8618,CS8602
namespace DORLELIO.Cliptest.Base.DataTypes
{    
    public class ClipStatusLogInfo : ICloneable
    {                       
        public int PressCount { get; set; } = 0;    //!< Indikator für die Anzahl der Clipdrucke
        public int ReleaseCount { get; set; } = 0;  //!< Indikator für die Anzahl der Clipfreigaben
        public TimeSpan MaxPressTime { get; set; }  //!< Maximale Presszeit die gemessen wurde
        public DateTime MaxPressTimestamp { get; set; }
        public DateTime FirstPressLatencyOkTimestamp { get; set; }
        public ClipState LastClipState { get; set; } = ClipState.Undefined;   //!< Clipstatus zum Zeitpunkt, wo der Bericht geschrieben wird

        /// <summary>
        /// Shallow copy. Every member is a number, a time or a ClipState value, so the copy does
        /// not share state with the original.
        /// </summary>
        public object Clone() => MemberwiseClone();
    }
}
