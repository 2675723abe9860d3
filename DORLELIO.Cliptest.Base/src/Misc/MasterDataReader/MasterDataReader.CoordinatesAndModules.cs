using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using DORLELIO.Cliptest.Base.DataTypes;

namespace DORLELIO.Cliptest.Base.Misc.MasterDataReader
{
    public static partial class MasterDataReader
    {

        #region Clip masterdata

        /// <summary>
        /// Read files for clip master data
        /// </summary>
        /// <param name="path">Root path containing files (with attention on nested/child directories)</param>
        /// <param name="boards"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImportedInformation GetCoordinates(string path, IEnumerable<Board> boards)
        {
            return GetCoordinates(GetFiles(path, MD.EXT), Constants.MasterDataSeparators, MD.COMMENT_TOKEN, boards);
        }


        /// <summary>
        /// Read files for clip master data
        /// </summary>
        /// <param name="files">A collection of file in need for read</param>
        /// <param name="boards"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImportedInformation GetCoordinates(IEnumerable<string> files, IEnumerable<Board> boards)
        {
            return GetCoordinates(files, Constants.MasterDataSeparators, MD.COMMENT_TOKEN, boards);
        }

        /// <summary>
        /// Read files for clip master data
        /// </summary>
        /// <param name="files">A collection of file in need for read</param>
        /// <param name="separators">Separators used when reading files lines</param>
        /// <param name="commentToken">Char ruling lines excluded from read</param>
        /// <param name="boards"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImportedInformation GetCoordinates(IEnumerable<string> files, string[] separators, string commentToken, IEnumerable<Board> boards)
        {
            if (!files.Any())
            {
                return new ImportedInformation(Strings.NONE_SELECTED);
            }


            ConcurrentBag<ImportedInformation> importedInfo = new ConcurrentBag<ImportedInformation>();
            // Files are read in parallel, which is why results are collected in a ConcurrentBag
            // rather than a List.
            Parallel.ForEach(files, (file) =>
            {
                importedInfo.Add(ReadCoordinates(file, separators, commentToken, boards));
            });

            // Each file adds exactly one entry and the list is not empty, so the unseeded
            // Aggregate has at least one item. The bag gives no fixed order, so merging with +
            // must not depend on file order.
            return importedInfo.Aggregate((s, a) => s + a);
        }

        #endregion //Clip masterdata


        #region Module masterdata

        /// <summary>
        /// Read files for module master data
        /// </summary>
        /// <param name="path">Root path containing files (with attention on nested/child directories)</param>
        /// <param name="modules">Collection of modules read</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImportedInformation GetModules(string path, out List<Module> modules)
        {
            return GetModules(GetFiles(path, MD.EXT_MOD), Constants.MasterDataSeparators, MD.COMMENT_TOKEN, out modules);
        }

        /// <summary>
        /// Read files for module master data
        /// </summary>
        /// <param name="files">A collection of file in need for read</param>
        /// <param name="modules">Collection of modules read</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImportedInformation GetModules(IEnumerable<string> files, out List<Module> modules)
        {
            return GetModules(files, Constants.MasterDataSeparators, MD.COMMENT_TOKEN, out modules);
        }

        /// <summary>
        /// Read files for module master data
        /// </summary>
        /// <param name="files">A collection of file in need for read</param>
        /// <param name="separators">Separators used when reading files lines</param>
        /// <param name="commentToken">Char ruling lines excluded from read</param>
        /// <param name="modules">Collection of modules read</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImportedInformation GetModules(IEnumerable<string> files, string[] separators, string commentToken, out List<Module> modules)
        {
            // Created before the empty check so the out list is never null, even when no file is
            // given.
            List<Module> localModules = new List<Module>();
            if (!files.Any())
            {
                modules = localModules;
                return new ImportedInformation(Strings.NONE_SELECTED);
            }

            ImportedInformation iInfo = null;
            List<ImportedInformation> importedInfo = new List<ImportedInformation>();

            // Files are read one after another, so localModules follows the order of files, and
            // that order drives which duplicate is kept.
            foreach (var file in files)
            {
                importedInfo.Add(ReadModules(file, separators, commentToken, out List<Module> fileModules));
                localModules.AddRange(fileModules);
            }

            // The files are not empty, so the list is not empty and the unseeded Aggregate has an
            // item.
            iInfo = importedInfo.Aggregate((s, a) => s + a);


            // GroupBy keeps groups in order of first appearance. FirstOrDefault keeps the earliest
            // module for each (Number, LED) pair, so the file order decides which duplicate
            // survives. For example, 5 modules with two sharing Number and LED leave 4, and
            // removed is 1.
            var dis = localModules.GroupBy(x => new { x.Number, x.LED }).Select(g => g.FirstOrDefault()).ToList();

            int removed = localModules.Count - dis.Count;
            if (removed > 0)
            {
                localModules.Clear();
                localModules.AddRange(dis);
                // This replaces the summed per-file count with the count left after duplicates are
                // removed. It happens only when something was removed.
                iInfo.Imported = dis.Count;
                iInfo.Messages.Add($"[ND] {removed} dupicates have been found and removed!");
            }

            modules = localModules;
            return iInfo;
        }

        #endregion //Module masterdata

        #region Variants masterdata

        #endregion //Variants masterdata

        #region Other

        #endregion //Other
    }
}
