/*
 * Reads and writes the clip test master data (variants, order types, boards with their clips,
 * clips to test, modules) plus board images and matrix layouts through a new database context per
 * call. GetMasterData builds the whole object graph in one pass, then RestoreMasterdataReferences
 * links each clip-to-test to the variant and clip objects already in that graph by id. A board
 * reaches its image and matrix layout through its view configuration row, which SetImage and
 * SetMatrixLayout create or update. Those two setters first delete images or layouts no view
 * configuration references, and view configurations that reference neither. Every public method
 * logs its duration in a finally block, and on an exception logs it and returns null, an empty
 * string or an error container instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

using Microsoft.EntityFrameworkCore;

using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using System.Xml.XPath;

namespace DORLELIO.Cliptest.Service.Backend.Sql
{
	using Base = DORLELIO.Cliptest.Base;
	public partial class SqlBackend : IBackend, IDisposable
	{
		public MasterData GetMasterData()
		{
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();

			try
			{
				MasterData result = new MasterData();
				using (var context = new Model.CliptestContext(_options))
				{
					// Order types are gathered from the variants first and kept unique by Id, so
					// two variants with the same type share one OrderType instance in the result.
					foreach (var variant in context.Variants.Include(v => v.Ksktype))
					{
						OrderType tmpKsk = result.KSKTypes.FirstOrDefault(ksk => ksk.Id.Equals(variant.Ksktype.Id));
						if (tmpKsk == null)
						{
							tmpKsk = EntityMapper.ToBaseEntity(variant.Ksktype);
							result.KSKTypes.Add(tmpKsk);
						}

						var tmpVariant = EntityMapper.ToBaseEntity(variant);
						result.Variants.Add(tmpVariant);
					}

					// Adds the order types that no variant uses, so the list holds every stored
					// type exactly once.
					foreach (var kskType in context.Ksktypes)
					{
						if (!result.KSKTypes.Any(ksk => ksk.Id == kskType.Id))
						{
							result.KSKTypes.Add(EntityMapper.ToBaseEntity(kskType));
						}
					}

					foreach (var board in context.Boards)
					{
						List<Base.DataTypes.Clip> tmpClips = new List<Base.DataTypes.Clip>();
						foreach (Model.Clip clip in context.Clips.Include(c => c.Ksktype).Where(c => c.Board.Id.Equals(board.Id)))
						{
							// A clip without an order type is mapped with null; otherwise it gets
							// the instance already in result.KSKTypes, not a new copy.
							OrderType kskType = null;
							if (clip.Ksktype != null)
							{
								kskType = result.KSKTypes.FirstOrDefault(ksk => ksk.Id.Equals(clip.Ksktype.Id));
							}
							Base.DataTypes.Clip tmpClip = EntityMapper.ToBaseEntity(clip, kskType);

							// The stored status is matched by clip address, not by id; with no
							// status row, the test state stays as the mapper set it.
							var tmpClipStatus = context.ClipStatuses.FirstOrDefault(cs => cs.Address.Equals(tmpClip.Address));
							if (tmpClipStatus != null)
							{
								switch (tmpClipStatus.State)
								{
									case -1:
										tmpClip.TestState = ClipTestState.NotTested;
										break;
									case 0:
										tmpClip.TestState = ClipTestState.NotTested;
										break;
									case 1:
										tmpClip.TestState = ClipTestState.Ok;
										break;
									// Any other stored state, for example 2, leaves the mapped
									// test state unchanged.
									default:
										break;
								}
							}

							tmpClips.Add(tmpClip);
						}

						Base.DataTypes.Board tmpBoard = EntityMapper.ToBaseEntity(board, tmpClips);

						// Only the first view configuration for the board is used; a missing image
						// or layout id becomes Guid.Empty.
						var glue = context.ViewConfigurations.FirstOrDefault(c => c.BoardId == board.Id);
						if (glue != null)
						{
							tmpBoard.ImageId = glue.ImageId ?? Guid.Empty;
							tmpBoard.MatrixConfigurationId = glue.MatrixLayoutId ?? Guid.Empty;
						}

						result.Boards.Add(tmpBoard);
					}
					result.ClipsToTest.AddRange(context.ClipsToTests.Include(e=>e.Variant).Include(e=>e.Clip).ToList().Select(EntityMapper.ToBaseEntity));
					result.Modules.AddRange(context.Modules.ToList().Select(EntityMapper.ToBaseEntity));
				}

				// Must run after all variants and boards are loaded, because it looks them up in
				// the finished result.
				RestoreMasterdataReferences(result);

				return result;
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Error, ex);
				// Callers get null for any failure, with no partial master data.
				return null;
			}
			finally
			{
				stopwatch.Stop();
				Logger.Log(LogLevels.Debug, $"{nameof(GetMasterData)} - Duration: {stopwatch.Elapsed}");
			}
		}


		#region Backend Utils
		private void RestoreMasterdataReferences(MasterData masterdata)
		{
			// Each clip-to-test only writes its own two properties, so the items can be handled in
			// parallel; an id with no match leaves the property null.
			Parallel.ForEach(masterdata.ClipsToTest, clipToTest =>
			{
				clipToTest.Variant = masterdata.Variants.FirstOrDefault(v => v.Id == clipToTest.VariantId);
				clipToTest.Clip = masterdata.Boards.SelectMany(b => b.Clips).FirstOrDefault(c => c.Id == clipToTest.ClipId);
			});
		}

		#endregion


		public ReturnContainer SetClipPositions(Board board)
		{
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();

			try
			{
				using (var context = new Model.CliptestContext(_options))
				{
					// Only Left and Top are copied; board clips whose id is not stored are skipped
					// without error.
					foreach (Base.DataTypes.Clip tmpClip in board.Clips)
					{
						var clip = context.Clips.FirstOrDefault(c => c.Id.Equals(tmpClip.Id));
						if (clip != null)
						{
							clip.Left = tmpClip.Left;
							clip.Top = tmpClip.Top;
						}
					}

					// One save for the whole board, so either all found positions are written or,
					// on an exception, none are.
					context.SaveChanges();
				}

				return new ReturnContainer(ResultCode.OK);
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Error, ex, LogDestination.None);
				return new ReturnContainer(ResultCode.Error, ex.Message, LogDestination.ProgLog);
			}
			finally
			{
				stopwatch.Stop();
				Logger.Log(LogLevels.Debug, $"{nameof(SetClipPositions)} - Duration: {stopwatch.Elapsed}");
			}
		}


		public string GetImage(Guid imageId)
		{
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();

			try
			{
				using (var context = new Model.CliptestContext(_options))
				{
					var image = context.Images.FirstOrDefault(i => i.Id.Equals(imageId));
					if (image != null)
					{
						// A missing image and a failed read both return an empty string, so
						// callers cannot tell the two apart.
						return EntityMapper.ToBaseEntity(image)?.Data;
					}
				}

				return string.Empty;
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Error, ex);
				return string.Empty;
			}
			finally
			{
				stopwatch.Stop();
				Logger.Log(LogLevels.Debug, $"{nameof(GetImage)} - Duration: {stopwatch.Elapsed}");
			}
		}

		public ReturnContainer SetImage(Board board, string comment, string data)
		{
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();

			try
			{
				using (var context = new Model.CliptestContext(_options))
				{
					// Cleanup runs before the board is linked, removing images that no view
					// configuration references.
					foreach (Model.Image tmpImage in context.Images)
					{
						if (!context.ViewConfigurations.Any(c => c.ImageId == tmpImage.Id))
						{
							context.Images.Remove(tmpImage);
						}
					}

					// View configurations that point to neither an image nor a layout are removed
					// as well.
					foreach (var tmpView in context.ViewConfigurations)
					{
						if (tmpView.ImageId == null && tmpView.MatrixLayoutId == null)
						{
							context.ViewConfigurations.Remove(tmpView);
						}
					}

					// If an image with this id is already stored, its comment and data are left as
					// they are; for example, calling again with new data for the same ImageId
					// changes nothing in the image row.
					if (!context.Images.Any(i => i.Id == board.ImageId))
					{
						var tmpImage = EntityMapper.ToBackendEntity(new Image() { Id = board.ImageId, Comment = comment, Data = data });
						context.Images.Add(tmpImage);
					}
					// The new image is saved before the board's view configuration is created or
					// pointed at it.
					context.SaveChanges();

					var glue = context.ViewConfigurations.FirstOrDefault(c => c.BoardId == board.Id);
					if (glue == null)
					{
						// A new view configuration links only the image; its matrix layout id
						// stays null until SetMatrixLayout sets it.
						glue = new Model.ViewConfiguration() { Id = Guid.NewGuid(), BoardId = board.Id, ImageId = board.ImageId };
						context.ViewConfigurations.Add(glue);
					}

					if (glue.ImageId != board.ImageId)
					{
						glue.ImageId = board.ImageId;
					}


					context.SaveChanges();
				}

				return new ReturnContainer(ResultCode.OK);
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Error, ex, LogDestination.None);
				return new ReturnContainer(ResultCode.Error, ex.Message, LogDestination.ProgLog);
			}
			finally
			{
				stopwatch.Stop();
				Logger.Log(LogLevels.Debug, $"{nameof(SetImage)} - Duration: {stopwatch.Elapsed}");
			}
		}



		public MatrixConfiguration GetMatrixLayout(Guid layoutId)
		{
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();

			try
			{
				using (var context = new Model.CliptestContext(_options))
				{
					var matrixConfig = context.MatrixLayouts.FirstOrDefault(i => i.Id.Equals(layoutId));
					if (matrixConfig != null)
					{
						// The layout column holds XML text that is parsed and deserialized; a
						// missing row and any parse failure both give null.
						return Helper.Deserialize<MatrixConfiguration>(XElement.Parse(matrixConfig.Layout));
					}
				}

				return null;
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Error, ex);
				return null;
			}
			finally
			{
				stopwatch.Stop();
				Logger.Log(LogLevels.Debug, $"{nameof(GetMatrixLayout)} - Duration: {stopwatch.Elapsed}");
			}
		}


		public ReturnContainer SetMatrixLayout(Board board, string comment, MatrixConfiguration matrixLayout)
		{
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();

			try
			{
				using (var context = new Model.CliptestContext(_options))
				{
					// Same cleanup as SetImage but for layouts: unreferenced layouts and empty
					// view configurations are deleted first.
					foreach (Model.MatrixLayout layout in context.MatrixLayouts)
					{
						if (!context.ViewConfigurations.Any(c => c.MatrixLayoutId == layout.Id))
						{
							context.MatrixLayouts.Remove(layout);
						}
					}

					foreach (var tmpView in context.ViewConfigurations)
					{
						if (tmpView.ImageId == null && tmpView.MatrixLayoutId == null)
						{
							context.ViewConfigurations.Remove(tmpView);
						}
					}

					// An existing layout with this id keeps its stored XML and comment; only a new
					// id is serialized and stored.
					if (!context.MatrixLayouts.Any(l => l.Id == board.MatrixConfigurationId))
					{
						Model.MatrixLayout tmpLayout = new Model.MatrixLayout() { Id = board.MatrixConfigurationId, Comment = comment, Layout = Helper.Serialize(matrixLayout, false).ToString() };
						context.MatrixLayouts.Add(tmpLayout);
					}
					context.SaveChanges();

					var glue = context.ViewConfigurations.FirstOrDefault(c => c.BoardId == board.Id);
					if (glue == null)
					{
						// A new view configuration links only the layout, leaving the image id
						// null.
						glue = new Model.ViewConfiguration() { Id = Guid.NewGuid(), BoardId = board.Id, MatrixLayoutId = board.MatrixConfigurationId };
						context.ViewConfigurations.Add(glue);
					}

					if (glue.MatrixLayoutId != board.MatrixConfigurationId)
					{
						glue.MatrixLayoutId = board.MatrixConfigurationId;
					}

					context.SaveChanges();
				}

				return new ReturnContainer(ResultCode.OK);
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Error, ex, LogDestination.None);
				return new ReturnContainer(ResultCode.Error, ex.Message, LogDestination.ProgLog);
			}
			finally
			{
				stopwatch.Stop();
				Logger.Log(LogLevels.Debug, $"{nameof(SetMatrixLayout)} - Duration: {stopwatch.Elapsed}");
			}
		}
	}
}
