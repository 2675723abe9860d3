/*
 * Reads two delimited text files of master data into object lists and returns an
 * ImportedInformation summary for each read. ReadVariantsAndOrderTypes parses each line into a
 * Variant and derives one OrderType per distinct type name. ReadBoardAndClips parses each line
 * into a Clip, drops duplicates, and groups the clips under Board and ClipGroup objects. It links
 * each clip to an OrderType from the caller's list, or creates a new one. Both methods parse lines
 * in parallel into a ConcurrentBag and then link the objects in one sequential pass, so the output
 * order does not follow the file order.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.Misc.MasterDataReader;

public static partial class MasterDataReader
{
    /// <summary>
    /// Applied to the comment-token prefix check in both readers, so the token matches regardless
    /// of case or culture.
    /// </summary>
    public const StringComparison StringComparison = System.StringComparison.InvariantCultureIgnoreCase;


    [MethodImpl(MethodImplOptions.NoInlining)]
    public static ImportedInformation ReadVariantsAndOrderTypes( string path, string[] separators, string commentToken,
                                                                 out List<Variant> variants,
                                                                 out List<OrderType> orderTypes )
    {
        // Partial results held in this bag are folded into importedInfo with ImportedInformation's
        // + operator after parsing.
        ConcurrentBag< ImportedInformation > importedInfos = new( );

        ImportedInformation importedInfo = new(PachingHelpers.Pachings[ 1001 ]);

        // A missing file is logged only as a warning; the caller gets empty lists and an
        // ImportedInformation whose count was never incremented.
        if ( !File.Exists (path) )
        {
            Logger.Log (LogLevels.Warn, PachingHelpers.Pachings[ 1002 ] + path, LogDestination.Backend);
            variants = new List<Variant>( );
            orderTypes = new List<OrderType>( );
            return importedInfo;
        }

        string[] allLines = File.ReadAllLines (path);

        variants = new List<Variant>( );

        orderTypes = new List<OrderType>( );

        // The file is rejected when no line has at least three separator characters. The test
        // compares one character at a time, so only single-character separators are counted;
        // "A;B;C" has two and does not count.
        if ( allLines.All( line => line.Count( c => separators.Contains( c.ToString( ) ) ) < 3 ) )
        {
            string msg = PachingHelpers.Pachings[ 1017 ] + path + PachingHelpers.Pachings[ 1018 ];

            // Rejecting the file adds to the error count on the returned info, so callers can tell
            // it apart from a missing file.
            importedInfo.IncrementCount (msg);
            Logger.Log (LogLevels.Warn, msg, LogDestination.Backend);

            return importedInfo;
        }

        ConcurrentBag< Variant > localVariants = new( );

        Parallel.ForEach( allLines, ( line, _, _ ) =>
        {
            // Comment lines are dropped before splitting, so their content never reaches the
            // column checks.
            if ( line.StartsWith( commentToken,
                                 StringComparison ) ) return;

            Variant colVariant;

            // RemoveEmptyEntries merges adjacent separators, so "A;;B" gives two columns and later
            // fields shift left.
            string[] columns = line.Split( separators,
                                           System.StringSplitOptions.RemoveEmptyEntries );

            // The three-or-more and two-column branches build the Variant the same way; with two
            // columns the third and fourth arguments are null.
            if ( columns.Length > 2 )
            {
                colVariant = new Variant( columns[ 0 ],
                                          columns.Length > 1 ? columns[ 1 ] : null,
                                          columns.Length > 2 ? columns[ 2 ] : null,
                                          columns.Length > 3 ? columns[ 3 ] : null );
            }
            else if ( columns.Length > 1 )
            {
                colVariant = new Variant( columns[ 0 ],
                                          columns.Length > 1 ? columns[ 1 ] : null,
                                          columns.Length > 2 ? columns[ 2 ] : null,
                                          columns.Length > 3 ? columns[ 3 ] : null );
            }
            else colVariant = new Variant (PachingHelpers.Pachings[ 1019 ] + line + PachingHelpers.Pachings[ 1020 ]);


            localVariants.Add( colVariant );
        });

        importedInfo = importedInfos.Aggregate (importedInfo, (current, nexType) => current + nexType);

        // Runs after the parallel loop so that orderTypes, a plain List, is only touched by one
        // thread.
        foreach ( Variant variant in localVariants )
        {
            variants.Add (variant);

            // Each variant costs a linear search, so a file with n variants and t distinct type
            // names costs about n·t comparisons.
            OrderType? type = orderTypes.FirstOrDefault( ordType => ordType.Name == variant.KskTypeName );

            if ( type is not null )
            {
                variant.KSKType = type;
                continue;
            }

            // The new type takes its comment from whichever variant with that name comes first in
            // the bag's enumeration.
            orderTypes.Add (type = new OrderType (variant.KskTypeName, variant.Comment));

            variant.KSKType = type;
        }

        return importedInfo;
    }


    [MethodImpl( MethodImplOptions.NoInlining )]
    public static ImportedInformation ReadBoardAndClips(
                      string path,
                      string[] separators,
                      string commentToken,
                      IEnumerable< OrderType > orderTypesIn,
                      out List< Board > boards,
                      out List< ClipGroup > clipGroups,
                      out List< OrderType > orderTypesOut )
    {
        ConcurrentBag< ImportedInformation > importedInfos = new ConcurrentBag<ImportedInformation>( );

        ImportedInformation importedInfo = new(PachingHelpers.Pachings[ 1003 ]);

        // Same missing-file handling as the variant reader: warn, hand back three empty lists and
        // the fresh info.
        if ( !File.Exists (path) )
        {
            Logger.Log( LogLevels.Warn, PachingHelpers.Pachings[ 1002 ] + path, LogDestination.Backend );
            boards      = new List< Board >( );
            clipGroups  = new List< ClipGroup >( );
            orderTypesOut = new List< OrderType >( );
            return importedInfo;
        }

        string[] allLines = File.ReadAllLines( path );


        ConcurrentBag< Clip > localResult = new ConcurrentBag< Clip >( );

        boards      = new List< Board >( );
        clipGroups  = new List< ClipGroup >( );
        orderTypesOut = new List< OrderType >( );

        if ( allLines.All( line => line.Count( c => separators.Contains( c.ToString( ) ) ) < 3 ) )
        {
            string msg = PachingHelpers.Pachings[ 1017 ] + path + PachingHelpers.Pachings[ 1018 ];

            importedInfo.IncrementCount( msg );
            Logger.Log( LogLevels.Warn, msg, LogDestination.Backend );

            return importedInfo;
        }

        Parallel.ForEach( allLines, ( line, _, _ ) =>
        {
            if ( line.StartsWith( commentToken,
                                  StringComparison ) )
            {
                return;
            }

            string[] lineItems = line.Split
                     ( separators, StringSplitOptions.RemoveEmptyEntries );

            Clip clip;

            // A six-item line whose third item splits into two parts is widened to seven items.
            // For example, with items a,b,M,d,e,f, where M yields x and y, the line becomes
            // a,b,x,y,d,e,f.
            if ( lineItems.Length == 6 )
            {
                string helper = lineItems[ 2 ];

                string[] matches = CsvHelper.GetMaterialClip( helper ); 

                if ( matches.Length == 2 )
                {
                    lineItems = [lineItems[ 0 ], lineItems[ 1 ], matches[0], matches[1], lineItems[ 3 ], lineItems[ 4 ], lineItems[ 5 ]];
                }
            }


            // Only six or seven items are accepted. Any other count, including zero from a blank
            // line, is logged as fatal and thrown; inside Parallel.ForEach this surfaces to the
            // caller as an AggregateException.
            switch ( lineItems.Length )
            {
            case 7:
                clip = new Clip( lineItems[ 0 ],
                                 lineItems[ 1 ],
                                 lineItems[ 2 ],
                                 lineItems[ 3 ],
                                 lineItems[ 4 ],
                                 lineItems[ 5 ],
                                 lineItems[ 6 ] );

                break;

            case 6:
                clip = new Clip( lineItems[ 0 ],
                                 lineItems[ 1 ],
                                 lineItems[ 2 ],
                                 lineItems[ 3 ],
                                 lineItems[ 4 ],
                                 lineItems[ 5 ] );

                break;
            default:
                string error = PachingHelpers.Pachings[ 1021 ] +
                               lineItems.Length + PachingHelpers.Pachings[ 1022 ];

                Logger.Log( LogLevels.Fatal, error );
                throw new InvalidOperationException( error );
            }

            localResult.Add( clip );
        });

        importedInfo = importedInfos.Aggregate( importedInfo, ( current, nextType ) => current + nextType );

        // Clips count as duplicates when LED, Address, Board and KSKTypeName all match. The First
        // call keeps one per group, and which one depends on the bag's order.
        var criteria = localResult.GroupBy( clip => new { clip.LED, clip.Address, clip.Board, clip.KSKTypeName } );

        var selection = criteria.Select( clips => clips.First( ) ).ToList( );

        // The difference is the number of discarded clips. For example, ten parsed clips with
        // eight distinct keys give two duplicates.
        if ( localResult.Count - selection.Count > 0 )
        {
            try
            {
                // Each duplicated key adds a single message, however many copies it had; a failure
                // while building messages is only logged.
                foreach ( var duplicate in criteria.Where( clips => clips.Count( ) > 1 ) )
                {
                    importedInfo.Messages.Add( PachingHelpers.Pachings[ 1001 ] + duplicate.Key.LED + PachingHelpers.Pachings[ 1023 ] +
                                               duplicate.Key.Address + PachingHelpers.Pachings[ 1024 ] + duplicate.Key.Board +
                                               PachingHelpers.Pachings[ 1025 ] + duplicate.Key.KSKTypeName + PachingHelpers.Pachings[ 1026 ] );
                }
            }
            catch ( Exception ex )
            {
                Logger.Log( LogLevels.Warn, ex, LogDestination.Backend );
            }

            localResult.Clear( );
            localResult = new ConcurrentBag< Clip >( selection );

            // Imported is overwritten with the deduplicated count only when duplicates were
            // removed.
            importedInfo.Imported = selection.Count;
        }

        foreach ( Clip clip in localResult )
        {
            // Boards are created on demand, keyed by the clip's Board value, so each distinct
            // value yields exactly one Board holding all its clips.
            Board? board = boards.FirstOrDefault( board => board.Index.Equals( clip.Board) );

            if( board is not null )
            {
                board.Clips.Add (clip);
            }
            else
            {
                board = new Board (clip.Board);

                board.Clips.Add( clip );

                boards.Add( board );
            }

            // Clips with an empty group name keep whatever ClipGroup they already had; the others
            // share one ClipGroup per name.
            if ( !string.IsNullOrEmpty( clip.ClipGroupName ) )
            {
                ClipGroup? group = clipGroups.FirstOrDefault( grp => grp.Index == clip.ClipGroupName );

                if ( group is not null )
                {
                    clip.ClipGroup = group;
                }
                else
                {
                    group = new ClipGroup( clip.ClipGroupName );

                    clipGroups.Add( group );
                    clip.ClipGroup = group;
                }
            }


            if ( !string.IsNullOrEmpty( clip.KSKTypeName ) )
            {
                // The caller's order types take priority. Only names missing there are looked up
                // in, or added to, orderTypesOut, and new ones get an empty comment.
                OrderType? type = orderTypesIn.FirstOrDefault( ordType => ordType.Name == clip.KSKTypeName );

                if ( type is not null )
                {
                    clip.KSKType = type;
                    continue;
                }

                type = orderTypesOut.FirstOrDefault( ordType => ordType.Name == clip.KSKTypeName );
                if ( type is not null )
                {
                    clip.KSKType = type;
                    continue;
                }

                type = new OrderType( clip.KSKTypeName, string.Empty );

                orderTypesOut.Add( type );
                clip.KSKType = type;
            }
        }

        return importedInfo;
    }
}
