/*
 * Holds one board's data for a test run and a status that steps through the test phases. The
 * three-argument constructor starts a board in RoutingTransmitterTest. ActivateNextState moves it
 * one phase on and ActivateLineStop jumps to LineStop. Both write a trace line to the file log.
 * KitScan pairs a position with a name and an expected value.
 */
using System.Collections.Generic;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Interface.ZALTATEC
{
    public class BoardInformation
    {
        public List<RoutingTransmitter> RoutingTransmitters { get; set; }
        public string RoutingModule { get; set; }
        public string BoardType { get; set; }
        public string OrderBoardType { get; set; }
        public string OrderNumber { get; set; }
        public BoardInformationStatus Status { get; set; }

        public string Board { get; set; }

        public BoardInformation()
        {
            RoutingTransmitters = new List<RoutingTransmitter>();
        }

        public BoardInformation(string board, string boardType, string orderNumber) : this()
        {
            Board = board;
            BoardType = boardType;
            OrderNumber = orderNumber;
            Status = BoardInformationStatus.RoutingTransmitterTest;
        }

        /// <summary>
        /// RoutingTransmitterTest goes to Cliptest, Cliptest to Emptytest and Emptytest to
        /// Inactive. Any other status, such as Inactive or LineStop, keeps its value, and a trace
        /// line is still logged with old and new equal.
        /// </summary>
        public void ActivateNextState()
        {
            var state = Status;

            switch (Status)
            {
                case BoardInformationStatus.RoutingTransmitterTest:
                    state = BoardInformationStatus.Cliptest;
                    break;
                case BoardInformationStatus.Cliptest:
                    state = BoardInformationStatus.Emptytest;
                    break;
                case BoardInformationStatus.Emptytest:
                    state = BoardInformationStatus.Inactive;
                    break;
            }

            // Logging before the assignment lets the message show both the old Status and the new
            // state.
            Logger.Log(LogLevels.Trace, $"Status of boardinformation for board {Board} changed from {Status} to {state}", LogDestination.File);
            Status = state;
        }

        public void ActivateLineStop()
        {
            Logger.Log(LogLevels.Trace, $"Status of boardinformation for board {Board} changed from {Status} to {BoardInformationStatus.LineStop}", LogDestination.File);
            Status = BoardInformationStatus.LineStop;
        }
    }

    public class KitScan
    {
        /// <summary>
        /// Position counted from 1 in kit-file order; KitValidator orders pending scans by it.
        /// </summary>
        public int Index { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }

        public KitScan(int index, string name, string value)
        {
            Index = index;
            Name = name;
            Value = value;
        }
    }
}
