/*
 * Reads boards, clips, variants and board status from the database, and answers clip test status
 * from the in-memory `_clipStatusCache` without touching the database. Each database method opens
 * a fresh `CliptestContext` and converts entities to base data types through `EntityMapper` before
 * the context is disposed. Every method times itself with a `Stopwatch` and logs the duration at
 * Debug level in its finally block. Any exception is logged at Error level and turned into a null,
 * `BoardStatus.Unknown` or empty result rather than rethrown. The id-based `GetBoard` only
 * resolves the title and then delegates to the name-based overload.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Cliptest.Service.Backend.Sql.Model;
using DORLELIO.Library.Settings;
using Board = DORLELIO.Cliptest.Base.DataTypes.Board;
using Clip = DORLELIO.Cliptest.Base.DataTypes.Clip;
using Variant = DORLELIO.Cliptest.Base.DataTypes.Variant;
using ClipStatus = DORLELIO.Cliptest.Base.DataTypes.ClipStatus;

namespace DORLELIO.Cliptest.Service.Backend.Sql
{
    public partial class SqlBackend : IBackend, IDisposable
    {
        #region Reader

        /// <summary>
        /// Returns a list of all clips of a board. If the boardName is empty and
        /// a single board exists, all clips of this board are returned.
        /// </summary>
        /// <param name="board"></param>
        /// <param name="kskType"></param>
        /// <returns></returns>
        public List<Clip> GetClipsOnBoard( string board, string kskType )
        {
            // The timer starts before the try block, so the finally block always stops a running
            // timer, even when creating the context throws.
            var crono = new Stopwatch();
            crono.Start();
            try
            {

                // The context lives only for this call, and all mapping happens inside the using
                // block, so the eagerly loaded clips and their types are still in memory when they
                // are read.
                using ( var context = new CliptestContext( _options ) )
                {
                    // Board selection comes next. An empty or null name with exactly one board in
                    // the table takes that board. In every other case the title is compared
                    // against the given name, so an empty name with two boards looks for an empty
                    // title. `Include`/`ThenInclude` load clips and their types in the same query,
                    // which the filter below needs to read `Ksktype.Name`.
                    List<Clip> clips = new List<Clip>();

                    // search only one board
                    Model.Board brd = string.IsNullOrEmpty( board ) && context.Boards.Count() == 1
                       ? context.Boards.Include( b => b.Clips ).ThenInclude( c => c.Ksktype ).FirstOrDefault()
                       : context.Boards.Include( b => b.Clips ).ThenInclude( c => c.Ksktype ).FirstOrDefault( b => b.Title.Equals( board ) );

                    // Null is returned both when no board matches and when an exception occurs. An
                    // empty list means the board was found but no clip passed the filter.
                    if ( brd == null )
                        return null;

                    // A clip is kept if it has no type, if no type filter was given, or if its
                    // type name equals the filter. For example, with `kskType` "A", clips of type
                    // A and untyped clips are kept and clips of type B are dropped.
                    foreach ( var clip in brd.Clips.Where( c => (c.Ksktype == null) || string.IsNullOrEmpty( kskType ) || c.Ksktype.Name.Equals( kskType ) ) )
                    {
                        // `NotTested` is set first so that clips whose address has no cache entry
                        // still get a defined state.
                        var cBase = EntityMapper.ToBaseEntity( clip );
                        cBase.TestState = ClipTestState.NotTested;
                        if ( _clipStatusCache.ContainsKey( cBase.Address ) )
                        {
                            // The cached state is compared as an int: -1 busy, 0 failed, 1 ok. A
                            // busy clip and any unknown value both stay NotTested, so only a
                            // finished test changes the state shown.
                            switch ( (int)_clipStatusCache[cBase.Address].State )
                            {
                                // busy
                                case -1:
                                    cBase.TestState = ClipTestState.NotTested;
                                    break;
                                // failed
                                case 0:
                                    cBase.TestState = ClipTestState.Missing;
                                    break;
                                // ok
                                case 1:
                                cBase.TestState = ClipTestState.Ok;
                                    break;
                                default:
                                    cBase.TestState = ClipTestState.NotTested;
                                    break;
                            }
                        }
                        clips.Add( cBase );
                    }
                    return clips;
                }
            }
            catch ( Exception _e )
            {
                // The error goes to every log destination, and the caller only sees a null result.
                Logger.Log( LogLevels.Error, _e, LogDestination.All );
                return null;
            }
            finally
            {
                crono.Stop();
                // The finally block also runs after the early `return null` and the normal return,
                // so the duration is logged on every path.
                Logger.Log( LogLevels.Debug, $"{nameof( GetClipsOnBoard )} - Duration: {crono.Elapsed}", LogDestination.All );
            }

        }



        /// <summary>
        /// Writes a board status into data base
        /// </summary>
        /// <param name="board"></param>
        /// <param name="status"></param>
        public void WriteBoardStatus( string board, BoardStatus status )
        {
            var crono = new Stopwatch();
            crono.Start();

            try
            {
                // No `Include` is used here because only the board's own `Status` column is
                // changed.
                using ( var context = new CliptestContext( _options ) )
                {
                    // search only one board
                    Model.Board brd = string.IsNullOrEmpty( board ) && context.Boards.Count() == 1
                       ? context.Boards.FirstOrDefault()
                       : context.Boards.FirstOrDefault( b => b.Title == board );
                    // A missing board only produces a warning. Nothing is thrown or returned, so
                    // the caller cannot tell that nothing was written.
                    if ( brd == null )
                    {
                        var msg = $"Board={board} not found in Masterdata";
                        Logger.Log( LogLevels.Warn, msg, LogDestination.All );
                    }
                    else
                    {
                        // The enum is stored as a short. `SaveChanges` persists the change because
                        // the board entity is tracked by this context.
                        brd.Status = (short)status;
                        context.SaveChanges();
                    }
                }
            }
            catch ( Exception _e )
            {
                // Database errors are logged and swallowed, so a failed write looks the same to
                // the caller as a successful one.
                Logger.Log( LogLevels.Error, _e, LogDestination.All );

            }
            finally
            {
                crono.Stop();
                Logger.Log( LogLevels.Debug, $"{nameof( WriteBoardStatus )} - Duration: {crono.Elapsed}", LogDestination.All );
            }
        }

        /// <summary>
        /// Reads a board status from data base.
        /// </summary>
        /// <param name="board"></param>
        /// <returns></returns>
        public BoardStatus ReadBoardStatus( string board )
        {
            var crono = new Stopwatch();
            crono.Start();

            try
            {
                using ( var context = new CliptestContext( _options ) )
                {
                    // search only one board
                    Model.Board brd = string.IsNullOrEmpty( board ) && context.Boards.Count() == 1
                        ? context.Boards.FirstOrDefault()
                        : context.Boards.FirstOrDefault( b => b.Title == board );
                    if ( brd == null )
                    {
                        var msg = $"Board={board} not found in Masterdata";
                        Logger.Log( LogLevels.Warn, msg, LogDestination.All );
                        // Unknown doubles as the result for "not found" and for any database
                        // error, so callers cannot tell the two apart.
                        return BoardStatus.Unknown;
                    }

                    // A C# enum cast does not validate, so a stored number with no matching
                    // `BoardStatus` member is returned as an undefined enum value.
                    return (BoardStatus)brd.Status;
                }
            }
            catch ( Exception _e )
            {
                Logger.Log( LogLevels.Error, _e, LogDestination.All );
                return BoardStatus.Unknown;

            }
            finally
            {
                crono.Stop();
                Logger.Log( LogLevels.Debug, $"{nameof( ReadBoardStatus )} - Duration: {crono.Elapsed}", LogDestination.All );
            }
        }

        /// <summary>
        /// Get clips status out of cache
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        private ClipStatus GetClipStatus( string address )
        {
            var crono = new Stopwatch();
            crono.Start();
            // An address without a cache entry yields null. `ContainsKey` followed by the indexer
            // performs two separate lookups.
            try
            {
                // lookup in our cache
                return _clipStatusCache.ContainsKey( address ) ? _clipStatusCache[address] : null;
            }
            catch ( Exception _e )
            {
                Logger.Log( LogLevels.Error, _e, LogDestination.All );
                return null;
            }
            finally
            {
                crono.Stop();
                Logger.Log( LogLevels.Debug, $"{nameof( GetClipStatus )} - Duration: {crono.Elapsed}", LogDestination.All );
            }
        }

        /// <summary>
        /// Get ClipStatus list of clips
        /// </summary>
        /// <param name="addresses"></param>
        /// <returns></returns>
        public List<ClipStatus> GetClipStatusList( List<string> addresses )
        {
            var crono = new Stopwatch();
            crono.Start();
            // Every cache entry is visited and kept if its key appears in `addresses`. Results
            // follow the cache's enumeration order, not the order of `addresses`. Addresses with
            // no cache entry are simply omitted, and duplicate addresses do not duplicate results.
            // A null `addresses` throws on the first entry, which is logged and returned as null,
            // while an empty cache yields an empty list.
            try
            {
                // lookup in our cache
                return _clipStatusCache.Where( c => addresses.Contains( c.Key ) ).Select( cs => cs.Value ).ToList();
            }
            catch ( Exception _e )
            {
                Logger.Log( LogLevels.Error, _e, LogDestination.All );
                return null;
            }
            finally
            {
                crono.Stop();
                Logger.Log( LogLevels.Debug, $"{nameof( GetClipStatusList )} - Duration: {crono.Elapsed}", LogDestination.All );
            }
        }

        /// <summary>
        ///  Returns a board by board name, if the boardName is empty and
        ///  a single board exists, this one is returned.
        /// </summary>
        /// <param name="board"></param>
        /// <returns></returns>
        public Board GetBoard( string board )
        {
            var crono = new Stopwatch();
            crono.Start();
            try
            {
                // Board selection follows the same single-board rule as `GetClipsOnBoard`, with
                // clips and their types loaded eagerly.
                using ( var context = new CliptestContext( _options ) )
                {
                    // search only one board
                    Model.Board brd = string.IsNullOrEmpty( board ) && context.Boards.Count() == 1
                       ? context.Boards.Include( b => b.Clips ).ThenInclude( c => c.Ksktype ).FirstOrDefault()
                       : context.Boards.Include( b => b.Clips ).ThenInclude( c => c.Ksktype ).FirstOrDefault( b => b.Title == board );
                    if ( brd == null )
                        return null;

                    // Converted types are collected by id so that clips sharing a type share one
                    // `OrderType` instance. For example, clips typed X, X, Y produce two
                    // `OrderType` objects, and the first two clips reference the same one.
                    var ksktypes = new List<OrderType>();
                    var clips = new List<Clip>();
                    // convert clips with unique ksk types
                    foreach ( var clip in brd.Clips )
                    {
                        // Clips without a type are mapped with a null `OrderType`.
                        OrderType ksktype = null;
                        if ( clip.Ksktype != null )
                        {
                            ksktype = ksktypes.FirstOrDefault( ksk => ksk.Id.Equals( clip.Ksktype.Id ) );
                            if ( ksktype == null )
                            {
                                ksktype = EntityMapper.ToBaseEntity( clip.Ksktype );
                                ksktypes.Add( ksktype );
                            }
                        }
                        clips.Add( EntityMapper.ToBaseEntity( clip, ksktype ) );
                    }
                    // convert board
                    var brdBase = EntityMapper.ToBaseEntity( brd, clips );

                    // Only the first view configuration found for the board is used. Without one,
                    // `ImageId` and `MatrixConfigurationId` keep whatever the mapper set.
                    var conf = context.ViewConfigurations.FirstOrDefault( c => c.BoardId == brd.Id );
                    if ( conf != null )
                    {
                        // A configuration row with null ids maps them to `Guid.Empty`.
                        brdBase.ImageId = conf.ImageId??Guid.Empty;
                        brdBase.MatrixConfigurationId = conf.MatrixLayoutId??Guid.Empty;
                    }
                    return brdBase;
                }
            }
            catch ( Exception _e )
            {
                Logger.Log( LogLevels.Error, _e, LogDestination.All );
                return null;
            }
            finally
            {
                crono.Stop();
                Logger.Log( LogLevels.Debug, $"{nameof( GetBoard )} by name - Duration: {crono.Elapsed}", LogDestination.All );
            }
        }

        /// <summary>
        ///  Returns a board by its id.
        /// </summary>
        /// <param name="boardId"></param>
        /// <returns></returns>
        public Board GetBoard( Guid boardId )
        {
            var crono = new Stopwatch();
            crono.Start();
            try
            {
                string boardName;
                // This first context only reads the title and is disposed before the name-based
                // overload opens its own.
                using ( var context = new CliptestContext( _options ) )
                {
                    var brd = context.Boards.FirstOrDefault( b => b.Id.Equals( boardId ) );
                    if ( brd == null )
                        return null;
                    boardName = brd.Title;
                }
                // The delegated call catches and logs its own errors and logs its own duration, so
                // one lookup by id writes two Debug duration entries.
                return GetBoard( boardName );
            }
            catch ( Exception _e )
            {
                Logger.Log( LogLevels.Error, _e, LogDestination.All );
                return null;
            }
            finally
            {
                crono.Stop();
                Logger.Log( LogLevels.Debug, $"{nameof( GetBoard )} by id- Duration: {crono.Elapsed}", LogDestination.All );
            }
        }


        /// <summary>
        ///  Returns a variant by variant name
        /// </summary>
        /// <param name="variant"></param>
        /// <returns></returns>
        public Variant GetVariant( string variant )
        {
            var crono = new Stopwatch();
            crono.Start();
            try
            {
                using ( var context = new CliptestContext( _options ) )
                {
                    // The type is loaded eagerly so the mapper can read it after the context is
                    // gone. The first variant whose name matches is taken.
                    Model.Variant var = context.Variants.Include( v => v.Ksktype ).FirstOrDefault( v => v.Name.Equals( variant ) );

                    // An unknown name yields null, the same result as an error.
                    return var != null ? EntityMapper.ToBaseEntity( var ) : null;
                }
            }
            catch ( Exception _e )
            {
                Logger.Log( LogLevels.Error, _e, LogDestination.All );
                return null;
            }
            finally
            {
                crono.Stop();
                Logger.Log( LogLevels.Debug, $"{nameof( GetVariant )} - Duration: {crono.Elapsed}", LogDestination.All );
            }
        }

        /// <summary>
        /// Returns a list of all Variant defined in the Masterdata
        /// </summary>
        /// <returns></returns>
        public List<Variant> GetVariants()
        {
            var crono = new Stopwatch();
            crono.Start();
            try
            {
                using ( var context = new CliptestContext( _options ) )
                {
                    // The first `ToList` runs the query, so the mapper runs in memory on loaded
                    // entities rather than being translated into SQL.
                    return context.Variants.Include( v => v.Ksktype ).ToList().Select( EntityMapper.ToBaseEntity ).ToList();

                }
            }
            catch ( Exception _e )
            {
                Logger.Log( LogLevels.Error, _e, LogDestination.All );
                // Unlike the other readers, an error here yields an empty list instead of null, so
                // callers cannot distinguish a failure from a database with no variants.
                return new List<Variant>();
            }
            finally
            {
                crono.Stop();
                Logger.Log( LogLevels.Debug, $"{nameof( GetVariants )} - Duration: {crono.Elapsed}", LogDestination.All );
            }
        }
        #endregion
    }
}
