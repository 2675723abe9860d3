using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mina.Core.Buffer;
using Mina.Core.Session;
using Mina.Filter.Codec;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Base.DataTypes.Receiver.ProtocolDecoder
{
  public class ScannerDecoder : CumulativeProtocolDecoder
  {
    private const int MAX_CACHED_BUFFERSIZE = 10000;
    private string _delimiter;

    /// <summary>
    /// used to cache incoming data until we receive a full message
    /// This will happen in case the network abstraction library is
    /// splitting the scanner message which was received by the scanner.
    /// This will be the fact for larger messages which are exceeding one
    /// network packet.
    /// 
    /// Another reason for the cache is that often some other tools (like wedges)
    /// is sending the message together with some other control information (like 
    /// TAB or ENTER).
    /// </summary>
    private string _cachedInputBuffer;

    /// <summary>
    /// Number of leading characters removed from each message before matching.
    /// </summary>
    private int _addressStamping;

    private ScannerMessageConfiguration _scannerMessageConfiguration;

    /// <summary>
    /// default implementation
    /// </summary>
    /// <param name="session"></param>
    /// <param name="input"></param>
    /// <param name="output"></param>
    /// <returns></returns>
    protected override bool DoDecode(IoSession session, IoBuffer input, IProtocolDecoderOutput output)
    {
      try
      {
        var messageStr = input.GetString(Encoding.UTF8);

        Logger.Log(LogLevels.Trace, "SpsDecoder: received:\r\n" + messageStr);

        // cache everything which is received!
        _cachedInputBuffer += messageStr;

        // check for delimiter in cache
        var delimiterIndex = _cachedInputBuffer.IndexOf(_delimiter);

        // Returning false tells the cumulative decoder to wait for more data. The bytes read so
        // far are already held in the cache.
        if (delimiterIndex < 0)
        {
          // check whether the cache size is exceeding a certain value
          // means: maybe the delimiter got lost und we have to throw
          // away the cached data (to avoid memory overflow)
          if (_cachedInputBuffer.Length > MAX_CACHED_BUFFERSIZE)
          {
            _cachedInputBuffer = string.Empty;
            Logger.Log(LogLevels.Warn, "ScannerDecoder: cache size exceeded without receiving the delimiter " + _delimiter);
          }

          return false;
        }

        var messageBody = _cachedInputBuffer.Substring(0, delimiterIndex);

        // A delimiter with nothing before it, such as an extra ENTER, writes no message but still
        // counts as decoded.
        if (messageBody.Length > 0)
        {
          output.Write(DecodeMessage(messageBody, _scannerMessageConfiguration, _addressStamping));
        }

        // Anything after the first delimiter, including further complete messages, is only logged
        // and then dropped with the cache. Example: cache "ABC\r\nDE" with delimiter "\r\n" gives
        // body "ABC", 3 is not 7 - 2, so "\r\nDE" is discarded.
        if (messageBody.Length != _cachedInputBuffer.Length - _delimiter.Length)
        {
          Logger.Log(LogLevels.Warn, "ScannerDecoder: discarding data received together with the message: " + _cachedInputBuffer.Substring(delimiterIndex));
        }

        _cachedInputBuffer = string.Empty;

        return true;
      }
      catch (Exception ex)
      {
        Logger.Log(LogLevels.Error, ex);
        // Clearing the cache keeps a failed chunk from being prepended to the next message.
        _cachedInputBuffer = string.Empty;
        return false;
      }
    }

    /// <summary>
    /// Never throws. Empty input, input no longer than the prefix, no matching setting or any
    /// exception all yield an Unknown message whose RawData is the full input. Otherwise the first
    /// matching setting in configuration order wins.
    /// </summary>
    public static ScannerMessage DecodeMessage(string msg, ScannerMessageConfiguration configuration, int addressStampingLength)
    {
      List<ScannerMessage> possibleMatches = null;
      var doubleMatch = new ScannerMessage
      {
        MessageType = ScannerMessageType.Unknown,
        Data = string.Empty,
        RawData = msg
      };
      
      try
      {
        if (string.IsNullOrEmpty(msg))
        {
          return doubleMatch;
        }

        // The message must be strictly longer than the prefix. With stamping 3, "001" is rejected
        // and "001X" is decoded as "X".
        if (msg.Length <= addressStampingLength)
        {
          Logger.Log(LogLevels.Error, string.Format("ScannerDecoder: Received too short message '{0}' for decoding, address stamping length was '{1}'", msg, addressStampingLength));
          return doubleMatch;
        }
        
        // cut of the "device address stamping"
        var stamping = msg.Substring(0, addressStampingLength);

        msg = msg.Remove(0, addressStampingLength);
        
        possibleMatches = new List<ScannerMessage>();

        var messageFiltersApplied = new List<ScannerMessageSetting>();

        foreach (var s in configuration.Required)
        {
          if (string.IsNullOrEmpty(s.MatchPattern))
          {
            Logger.Log(LogLevels.Warn, string.Format("ScannerDecoder: no match pattern configured for message type '{0}'", s.MessageType));
            continue;
          }

          // first try matching
          if (!Regex.IsMatch(msg, s.MatchPattern))
          {
            // if regex is not matching continue
            continue;
          }

          messageFiltersApplied.Add(s);

          // RawData here holds the message without the address prefix, unlike the Unknown
          // fallback.
          var scannerMessage = new ScannerMessage
          {
            MessageType = s.MessageType,
            Data = string.IsNullOrEmpty(s.ReplacePattern) ? msg : Regex.Replace(msg, @"{(?<expr>.*?)}" + s.ReplacePattern, string.Empty),
            RawData = msg,
            Comment = s.Comment,
            MessageSettingId = s.Id
          };

          // Every matching setting is still collected after the first, only so overlaps can be
          // reported below.
          possibleMatches.Add(scannerMessage);

          // in case not transformation pattern is suggested we can stop iterating
          // and just take the message type given
          if (!string.IsNullOrEmpty(s.TransformPattern))
          {
            var stringToProcess = scannerMessage.Data;

            var matches = Regex.Matches(stringToProcess, s.TransformPattern);
            if (matches.Count <= 0)
            {
              Logger.Log(LogLevels.Warn, $"ScannerDecoder: data '{stringToProcess}' is not matching transform pattern {s.TransformPattern}");
              continue;
            }

            // filter all capture groups
            var outputMsg = matches.Cast<Match>().Aggregate(string.Empty, (current, match) => current + string.Format("{0}", match));
            scannerMessage.Data = outputMsg;
          }
        }

        var firstMatch = possibleMatches.FirstOrDefault();
        if (firstMatch == null)
        {
          Logger.Log(LogLevels.Warn, $"ScannerDecoder: message '{msg}' did not match any expression");
          return doubleMatch;
        }

        // Only a warning. The result stays the first match even when settings sharing a SequenceId
        // both matched.
        if (messageFiltersApplied.GroupBy(m => m.SequenceId).Any(g => g.Count() > 1))
        {
          var messageSetting = messageFiltersApplied.FirstOrDefault(s => s.Id == firstMatch.MessageSettingId);
          
          // check for ambiguous mismatching regex
          Logger.Log(LogLevels.Warn, $"ScannerDecoder: message '{msg}' is ambiguously matching first regex filter '{messageSetting?.MatchPattern}' with the following else regex filters:\r\n" 
                                     + string.Join("\r\n", messageFiltersApplied.Select(s => s.MatchPattern + " with ID=" + s.Sequence)) + ".");
        }

        return firstMatch;
      }
      catch (Exception ex)
      {
        Logger.Log(LogLevels.Error, ex);
        return doubleMatch;
      }
    }

    /// <summary>
    /// Same as DecodeMessage() but returns a boolean value and avoids to throw an exception.
    /// It therefore can be used more safely.
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="configuration"></param>
    /// <param name="addressStampingLength"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    public static bool TryDecodeMessage(string msg, ScannerMessageConfiguration configuration, int addressStampingLength, out ScannerMessage message)
    {
      // RawData keeps the full input, prefix included, and Prefix receives the stripped
      // characters.
      message = new ScannerMessage { RawData = msg };
      try
      {
        if (string.IsNullOrEmpty(msg))
        {
          message.MessageType = ScannerMessageType.Unknown;
          message.Data = string.Empty;
          return false;
        }

        if (msg.Length <= addressStampingLength)
        {
          message.MessageType = ScannerMessageType.Unknown;
          message.Data = string.Empty;
          return false;
        }
        
        // cut off the "device address stamping"
        message.Prefix = msg.Substring(0, addressStampingLength);

        msg = msg.Remove(0, addressStampingLength);

        var messageFiltersApplied = new List<ScannerMessageSetting>();

        foreach (var s in configuration.Required)
        {
          if (string.IsNullOrEmpty(s.MatchPattern))
          {
            continue;
          }

          // first try matching
          if (!Regex.IsMatch(msg, s.MatchPattern))
          {
            continue;
          }

          messageFiltersApplied.Add(s);

          // only the first matching setting determines type and data
          if (messageFiltersApplied.Count > 1)
          {
            continue;
          }

          message.MessageType = s.MessageType;
          message.Data = string.IsNullOrEmpty(s.ReplacePattern) ? msg : Regex.Replace(msg, @"{(?<expr>.*?)}" + s.ReplacePattern, string.Empty);

          // in case not transformation pattern is suggested we can stop iterating
          // and just take the message type given
          if (string.IsNullOrEmpty(s.TransformPattern))
          {
            continue;
          }

          var stringToProcess = message.Data;

          var matches = Regex.Matches(stringToProcess, s.TransformPattern);
          if (matches.Count <= 0)
          {
            continue;
          }

          stringToProcess = matches.Cast<Match>().Aggregate(string.Empty, (current, match) => current + string.Format("{0}", match));

          message.Data = stringToProcess;
        }

        var firstMatch = messageFiltersApplied.FirstOrDefault();
        if (firstMatch == null)
        {
          message.Data = msg;
          message.MessageSettingId = Guid.Empty;
          message.Comment = string.Empty;
        }
        else
        {
          message.MessageSettingId = firstMatch.Id;
          message.Comment = firstMatch.Comment;
        }
      }
      catch
      {
        return false;
      }

      return true;
    }
  }
}
