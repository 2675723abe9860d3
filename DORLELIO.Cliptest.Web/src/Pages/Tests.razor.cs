/*
 * Renders a test-overview page at /tests as a hand-built Blazor render tree. It shows a sortable,
 * filterable grid of all tests and a modal window with tabs for one selected test's details. Test
 * data comes from the StaticProcessor singleton: the list is loaded at initialization and reloaded
 * when the processor reports a collection change, while single-test changes only trigger a
 * re-render. The Details command stores the chosen test in SelectedTest, fills the printing-event
 * combo box from that client's settings, and opens the window; Print then resolves the combo
 * selection through _printerEventings. Dispose removes the two processor subscriptions made in
 * OnInitializedAsync.
 */
namespace DORLELIO.Cliptest.Web.Pages
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Linq.Expressions;
	using System.Threading.Tasks;

	using Base;
	using Base.ClientSettings;
	using Base.DataTypes;
	using Base.DataTypes.Configs;
	using Base.DataTypes.Entities;
	using Base.DataTypes.Enums;
	using Base.Events;
	using Base.GUI.Helpers;
	using Base.GUI.MvvmLib.DataTypes;
	using Base.Misc;

	using Data;

	using Microsoft.AspNetCore.Components;
	using Microsoft.AspNetCore.Components.Rendering;
	using Microsoft.AspNetCore.Components.Web;

	using Service.Runtime;

	using Shared;

	using Telerik.Blazor;
	using Telerik.Blazor.Components;
	using Telerik.Blazor.Components.Common.Grid;
	using Microsoft.AspNetCore.Components;

	[Route("/tests")]
	public class Tests : ComponentBase, IDisposable
	{
		/// <summary>
		/// Maps Guids generated for the currently open details window to the client's printing
		/// configurations; its keys are the same Ids placed in AvailablePrintingEvents, which lets
		/// Print turn the combo box value back into a configuration.
		/// </summary>
		private Dictionary<Guid, PrinterEventing> _printerEventings;

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.AddMarkupContent(0, "<h3>Tests Overview</h3>\r\n\r\n");

			// A one-column layout with a single item that hosts the tests grid.
			builder.OpenComponent<TelerikGridLayout>(1);
			builder.AddComponentParameter(2, "Class", "grid-layout");
			builder.AddAttribute(3, "GridLayoutColumns", (RenderFragment)(columns =>
			{
				columns.OpenComponent<GridLayoutColumn>(4);
				columns.AddComponentParameter(5, "Width", "100%");
				columns.CloseComponent();
			}));
			builder.AddAttribute(6, "GridLayoutRows", (RenderFragment)(rows =>
			{
				rows.OpenComponent<GridLayoutRow>(7);
				rows.CloseComponent();
				rows.OpenComponent<GridLayoutRow>(9);
				rows.CloseComponent();
			}));
			builder.AddAttribute(10, "GridLayoutItems", (RenderFragment)(items =>
			{
				items.OpenComponent<GridLayoutItem>(11);
				items.AddComponentParameter(12, "Row", (int?)1);
				items.AddComponentParameter(13, "Column", (int?)1);
				items.AddComponentParameter(14, "ColumnSpan", (int?)3);
				items.AddAttribute(15, "ChildContent", (RenderFragment)BuildTestsGrid);
				items.CloseComponent();
			}));
			builder.CloseComponent();

			// The window's visibility is two-way bound: Visible reads isVisible, and
			// VisibleChanged writes it back, so closing through the Close action also resets the
			// flag.
			builder.OpenComponent<TelerikWindow>(100);
			builder.AddComponentParameter(101, "Width", "80%");
			builder.AddComponentParameter(102, "Height", "80%");
			builder.AddComponentParameter(103, "Modal", true);
			builder.AddComponentParameter(104, "ThemeColor", "primary");
			builder.AddComponentParameter(105, "Visible", isVisible);
			builder.AddComponentParameter(106, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value =>
			{
				isVisible = value;
			}));
			builder.AddAttribute(107, "WindowTitle", (RenderFragment)(title =>
			{
				title.AddMarkupContent(108, "<strong>Test Details</strong>");
			}));
			builder.AddAttribute(109, "WindowContent", (RenderFragment)BuildDetails);
			builder.AddAttribute(260, "WindowActions", (RenderFragment)(actions =>
			{
				actions.OpenComponent<WindowAction>(261);
				actions.AddComponentParameter(262, "Name", "Minimize");
				actions.CloseComponent();
				actions.OpenComponent<WindowAction>(264);
				actions.AddComponentParameter(265, "Name", "Maximize");
				actions.CloseComponent();
				actions.OpenComponent<WindowAction>(267);
				actions.AddComponentParameter(268, "Name", "Close");
				actions.CloseComponent();
			}));
			builder.CloseComponent();

			// progress-custom sizes and colors the progress bars in the Progress column;
			// beltezaComboBox adds the left margin used by the Print button in the Actions tab.
			builder.AddMarkupContent(270,
				"<style>\r\n" +
				"    .k-progressbar.progress-custom {\r\n" +
				"        height: 30px;\r\n" +
				"    }\r\n\r\n" +
				"        .k-progressbar.progress-custom .k-selected {\r\n" +
				"            background-color: #2F4E66;\r\n" +
				"        }\r\n\r\n" +
				"    .beltezaComboBox {\r\n" +
				"        margin-left: 10px;\r\n" +
				"    }\r\n" +
				"</style>");
		}

		private void BuildTestsGrid(RenderTreeBuilder builder)
		{
			builder.OpenComponent<TelerikGrid<TestViewModel>>(16);
			// Binds to whatever collection ClientTests holds at render time; GetTests replaces the
			// reference rather than editing it, so a reload appears on the next render.
			builder.AddComponentParameter(17, "Data", ClientTests);
			builder.AddComponentParameter(18, "Height", "85vh");
			builder.AddComponentParameter(19, "Sortable", true);
			builder.AddComponentParameter(20, "Resizable", true);
			builder.AddComponentParameter(21, "Reorderable", true);
			builder.AddComponentParameter(22, "Pageable", false);
			builder.AddComponentParameter(23, "FilterMode", GridFilterMode.FilterMenu);
			builder.AddAttribute(24, "GridColumns", (RenderFragment)BuildTestColumns);
			builder.CloseComponent();
		}

		private void BuildTestColumns(RenderTreeBuilder builder)
		{
			// AddColumn uses sequence numbers from the given value up to value+3, so consecutive
			// start values here are at least four apart to keep each frame's sequence number
			// distinct.
			AddColumn(builder, 25, "Test.KSK.Name", "Order", true);
			AddColumn(builder, 30, "Test.Board.Title", "Board", true);
			AddColumn(builder, 35, "Test.Workplace", "Workplace", true);
			AddColumn(builder, 40, "Test.Operator", "Operator", true);
			AddColumn(builder, 45, "StartTime", "Start", false);
			AddColumn(builder, 49, "FinishTime", "End", false);
			AddColumn(builder, 53, "Test.Type", "Type", false);

			builder.OpenComponent<GridColumn>(57);
			builder.AddComponentParameter(58, "Field", "Test.Status");
			builder.AddComponentParameter(59, "Title", "Status");
			builder.AddComponentParameter(60, "FilterMenuType", FilterMenuType.CheckBoxList);
			builder.AddAttribute(61, "Template", (RenderFragment<object>)(context => cell =>
			{
				// The grid passes each row as object, so the row is cast back to TestViewModel
				// before its status and cell style are read.
				var test = context as TestViewModel;
				cell.OpenElement(62, "div");
				cell.AddAttribute(63, "style", GetConditionalCellStyle(test));
				cell.AddContent(64, test.Test.Status);
				cell.CloseElement();
			}));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(66);
			builder.AddComponentParameter(67, "Field", "Test.Result");
			builder.AddComponentParameter(68, "Title", "Result");
			builder.AddComponentParameter(69, "FilterMenuType", FilterMenuType.CheckBoxList);
			builder.AddAttribute(70, "Template", (RenderFragment<object>)(context => cell =>
			{
				var test = context as TestViewModel;
				cell.OpenElement(71, "div");
				cell.AddAttribute(72, "style", GetConditionalCellStyle(test));
				cell.AddContent(73, test.Test.Result);
				cell.CloseElement();
			}));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(75);
			builder.AddComponentParameter(76, "Title", "Progress");
			builder.AddComponentParameter(77, "FilterMenuType", FilterMenuType.CheckBoxList);
			builder.AddAttribute(78, "Template", (RenderFragment<object>)(context => progress =>
			{
				var test = context as TestViewModel;
				progress.OpenComponent<TelerikProgressBar>(79);
				progress.AddComponentParameter(80, "Class", "progress-custom");
				progress.AddComponentParameter(81, "Value", (double)test.IoClips);
				// Max comes from getMaxClipsForProgressbar, which uses the same open-clip filter
				// as the label below but falls back to the total clip count when no clip is open.
				progress.AddComponentParameter(82, "Max", (double)getMaxClipsForProgressbar(test));
				progress.AddAttribute(83, "ChildContent", (RenderFragment)(label =>
				{
					label.OpenComponent<ProgressBarLabel>(84);
					label.AddComponentParameter(85, "Visible", true);
					label.AddComponentParameter(86, "Position", ProgressBarLabelPosition.Center);
					label.AddAttribute(87, "Template", (RenderFragment<ProgressBarLabelTemplateContext>)(labelContext => text =>
					{
						// Counts clips whose state is not Missing, OkOnRetest or Ok. For example,
						// 10 clips with 4 Ok and 1 Missing give 5 and, with IoClips = 3, the label
						// "3/5"; if all 10 are Ok the label reads "3/0" while Max becomes 10.
						var openClips = test.Test.Board.Clips.Count(c =>
							c.TestState != ClipTestState.Missing &&
							c.TestState != ClipTestState.OkOnRetest &&
							c.TestState != ClipTestState.Ok);

						text.OpenElement(88, "div");
						text.AddContent(89, $"{test.IoClips}/{openClips}");
						text.CloseElement();
					}));
					label.CloseComponent();
				}));
				progress.CloseComponent();
			}));
			builder.CloseComponent();

			builder.OpenComponent<GridCommandColumn>(91);
			builder.AddAttribute(92, "ChildContent", (RenderFragment<object>)(gridContext => commands =>
			{
				commands.OpenComponent<GridCommandButton>(93);
				commands.AddComponentParameter(94, "Icon", "info-circle");
				commands.AddComponentParameter(95, "ShowInEdit", false);
				// Each row's Details button calls ShowDetailsCommandHandler with that row as the
				// command's Item.
				commands.AddComponentParameter(96, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, ShowDetailsCommandHandler));
				commands.AddAttribute(97, "ChildContent", (RenderFragment)(text =>
				{
					text.AddContent(98, "Details");
				}));
				commands.CloseComponent();
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// Builds the window's tabs from SelectedTest, which ShowDetailsCommandHandler assigns
		/// before it calls ShowWindow.
		/// </summary>
		private void BuildDetails(RenderTreeBuilder builder)
		{
			builder.OpenComponent<TelerikTabStrip>(110);
			builder.AddAttribute(111, "ChildContent", (RenderFragment)(tabs =>
			{
				tabs.OpenComponent<TabStripTab>(112);
				tabs.AddComponentParameter(113, "Title", "Clips");
				tabs.AddAttribute(114, "ChildContent", (RenderFragment)BuildClipsGrid);
				tabs.CloseComponent();

				tabs.OpenComponent<TabStripTab>(168);
				tabs.AddComponentParameter(169, "Title", "Critical Events");
				tabs.AddAttribute(170, "ChildContent", (RenderFragment)BuildCriticalEventsGrid);
				tabs.CloseComponent();

				tabs.OpenComponent<TabStripTab>(203);
				tabs.AddComponentParameter(204, "Title", "Custom Scans");
				tabs.AddAttribute(205, "ChildContent", (RenderFragment)(list =>
				{
					list.OpenComponent<TelerikListView<Scan>>(206);
					list.AddComponentParameter(207, "Data", SelectedTest.CustomScans);
					list.AddAttribute(208, "Template", (RenderFragment<Scan>)(scan => item =>
					{
						item.OpenElement(209, "div");
						item.AddAttribute(210, "class", "listview-item");
						item.AddContent(211, (string)scan);
						// The cast relies on Scan's conversion to string for the displayed text.
						item.CloseElement();
					}));
					list.CloseComponent();
				}));
				tabs.CloseComponent();

				tabs.OpenComponent<TabStripTab>(213);
				tabs.AddComponentParameter(214, "Title", "Notes");
				tabs.AddAttribute(215, "ChildContent", (RenderFragment)(list =>
				{
					list.OpenComponent<TelerikListView<TestNote>>(216);
					list.AddComponentParameter(217, "Data", SelectedTest.Notes);
					list.AddAttribute(218, "Template", (RenderFragment<TestNote>)(note => item =>
					{
						item.OpenElement(219, "div");
						item.AddAttribute(220, "class", "listview-item");
						// Boxing to object selects the AddContent overload that renders the note's
						// ToString result.
						item.AddContent(221, (object)note);
						item.CloseElement();
					}));
					list.CloseComponent();
				}));
				tabs.CloseComponent();

				tabs.OpenComponent<TabStripTab>(223);
				tabs.AddComponentParameter(224, "Title", "Actions");
				tabs.AddAttribute(225, "ChildContent", (RenderFragment)BuildActions);
				tabs.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void BuildClipsGrid(RenderTreeBuilder builder)
		{
			builder.OpenComponent<TelerikGrid<Base.DataTypes.Clip>>(115);
			builder.AddComponentParameter(116, "Data", SelectedTest.Board.Clips);
			builder.AddComponentParameter(117, "Sortable", true);
			builder.AddComponentParameter(118, "Resizable", true);
			builder.AddComponentParameter(119, "Reorderable", true);
			builder.AddComponentParameter(120, "Pageable", false);
			builder.AddComponentParameter(121, "FilterMode", GridFilterMode.FilterMenu);
			builder.AddAttribute(122, "GridColumns", (RenderFragment)(columns =>
			{
				AddColumn(columns, 123, "Address", "Address", false);
				AddColumn(columns, 127, "LED", "LED", false);
				AddColumn(columns, 131, "Name", "Name", false);
				AddColumn(columns, 135, "Description", "Description", false);

				// While a test is still scanning or initializing, the live TestState is shown;
				// after that, FinalTestState is shown under the same "TestState" title.
				if (SelectedTest.Status == TestStatus.Scanning || SelectedTest.Status == TestStatus.Init)
				{
					AddColumn(columns, 138, "TestState", "TestState", true);
				}
				else
				{
					AddColumn(columns, 142, "FinalTestState", "TestState", true);
				}

				AddColumn(columns, 146, "PressCount", "PressCount", false);

				columns.OpenComponent<GridColumn>(150);
				columns.AddComponentParameter(151, "Field", "PressTime");
				columns.AddComponentParameter(152, "Title", "PressTime");
				columns.AddAttribute(153, "Template", (RenderFragment<object>)(context => cell =>
				{
					var clip = context as Base.DataTypes.Clip;
					// The lifted comparison is false when clip is null, so a null row or a
					// PressTime of DateTime.MaxValue leaves the cell empty.
					if (clip?.PressTime < DateTime.MaxValue)
					{
						AddLocalTimeCell(cell, 154, clip.PressTime);
					}
				}));
				columns.CloseComponent();

				columns.OpenComponent<GridColumn>(157);
				columns.AddComponentParameter(158, "Field", "ReleaseTime");
				columns.AddComponentParameter(159, "Title", "ReleaseTime");
				columns.AddAttribute(160, "Template", (RenderFragment<object>)(context => cell =>
				{
					var clip = context as Base.DataTypes.Clip;
					// Only release times later than one hour after DateTime.MinValue are shown; a
					// null clip or an earlier value leaves the cell empty.
					if (clip?.ReleaseTime > DateTime.MinValue.AddHours(1))
					{
						AddLocalTimeCell(cell, 161, clip.ReleaseTime);
					}
				}));
				columns.CloseComponent();

				AddColumn(columns, 164, "MaxPressDuration", "MaxPressDuration", false);
			}));
			builder.CloseComponent();
		}

		private void BuildCriticalEventsGrid(RenderTreeBuilder builder)
		{
			builder.OpenComponent<TelerikGrid<CriticalEvent>>(171);
			builder.AddComponentParameter(172, "Data", SelectedTest.CriticalEvents);
			builder.AddComponentParameter(173, "Sortable", true);
			builder.AddComponentParameter(174, "Resizable", true);
			builder.AddComponentParameter(175, "Reorderable", true);
			builder.AddComponentParameter(176, "Pageable", false);
			builder.AddComponentParameter(177, "FilterMode", GridFilterMode.FilterMenu);
			builder.AddAttribute(178, "GridColumns", (RenderFragment)(columns =>
			{
				AddColumn(columns, 179, "Clip.LED", "LED", false);
				AddColumn(columns, 183, "Trigger", "Trigger", false);
				AddColumn(columns, 187, "Timestamp", "Occured at", false);
				AddColumn(columns, 191, "IsAcknowledged", "IsAcknowledged", false);
				AddColumn(columns, 195, "Operator", "Operator", false);
				AddColumn(columns, 199, "Comment", "Comment", false);
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// A two-column row: the combo box that picks a printing event, and the Print button that
		/// uses that pick.
		/// </summary>
		private void BuildActions(RenderTreeBuilder builder)
		{
			builder.OpenComponent<TelerikGridLayout>(226);
			builder.AddComponentParameter(227, "Class", "grid-layout");
			builder.AddComponentParameter(228, "VerticalAlign", GridLayoutVerticalAlign.Stretch);
			builder.AddAttribute(229, "GridLayoutColumns", (RenderFragment)(columns =>
			{
				columns.OpenComponent<GridLayoutColumn>(230);
				columns.CloseComponent();
				columns.OpenComponent<GridLayoutColumn>(232);
				columns.CloseComponent();
			}));
			builder.AddAttribute(233, "GridLayoutRows", (RenderFragment)(rows =>
			{
				rows.OpenComponent<GridLayoutRow>(234);
				rows.CloseComponent();
			}));
			builder.AddAttribute(235, "GridLayoutItems", (RenderFragment)(items =>
			{
				items.OpenComponent<GridLayoutItem>(236);
				items.AddComponentParameter(237, "Row", (int?)1);
				items.AddComponentParameter(238, "Column", (int?)1);
				items.AddComponentParameter(239, "Class", "gridlayout-row");
				items.AddAttribute(240, "ChildContent", (RenderFragment)(content =>
				{
					content.OpenComponent<TelerikComboBox<ComboBoxModel, Guid>>(241);
					content.AddComponentParameter(242, "Data", AvailablePrintingEvents);
					content.AddComponentParameter(243, "TextField", "Name");
					content.AddComponentParameter(244, "ValueField", "Id");
					// The Value, ValueChanged and ValueExpression parameters together bind the
					// combo box two-way to SelectedPrintingEventId.
					content.AddComponentParameter(245, "Value", SelectedPrintingEventId);
					content.AddComponentParameter(246, "ValueChanged", EventCallback.Factory.Create<Guid>(this, value =>
					{
						SelectedPrintingEventId = value;
					}));
					content.AddComponentParameter(247, "ValueExpression", (Expression<Func<Guid>>)(() => SelectedPrintingEventId));
					content.CloseComponent();
				}));
				items.CloseComponent();

				items.OpenComponent<GridLayoutItem>(249);
				items.AddComponentParameter(250, "Row", (int?)1);
				items.AddComponentParameter(251, "Column", (int?)2);
				items.AddComponentParameter(252, "Class", "gridlayout-row");
				items.AddAttribute(253, "ChildContent", (RenderFragment)(content =>
				{
					content.OpenComponent<TelerikButton>(254);
					content.AddComponentParameter(255, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Print));
					content.AddComponentParameter(256, "Class", "beltezaComboBox");
					// Print is enabled only when an event is selected; SelectedPrintingEventId
					// stays at the empty Guid when the client has no printing events.
					content.AddComponentParameter(257, "Enabled", SelectedPrintingEventId != default(Guid));
					content.AddAttribute(258, "ChildContent", (RenderFragment)(text =>
					{
						text.AddContent(259, "Print");
					}));
					content.CloseComponent();
				}));
				items.CloseComponent();
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// Adds a GridColumn bound to field with a header title, and optionally a checkbox-list
		/// filter menu. It uses sequence numbers sequence through sequence+3.
		/// </summary>
		private static void AddColumn(RenderTreeBuilder builder, int sequence, string field, string title, bool checkBoxFilter)
		{
			builder.OpenComponent<GridColumn>(sequence);
			builder.AddComponentParameter(sequence + 1, "Field", field);
			builder.AddComponentParameter(sequence + 2, "Title", title);
			if (checkBoxFilter)
			{
				builder.AddComponentParameter(sequence + 3, "FilterMenuType", FilterMenuType.CheckBoxList);
			}
			builder.CloseComponent();
		}

		/// <summary>
		/// Renders the time as a div using sequence and sequence+1. ToLocalTime treats a value of
		/// unspecified kind as UTC and leaves a value that is already local unchanged; ToString
		/// uses the current culture.
		/// </summary>
		private static void AddLocalTimeCell(RenderTreeBuilder builder, int sequence, DateTime time)
		{
			builder.OpenElement(sequence, "div");
			builder.AddContent(sequence + 1, time.ToLocalTime().ToString());
			builder.CloseElement();
		}

		/// <summary>
		/// Receives the cascading value named "MainLayout", used only to show errors; every call is
		/// null-conditional, so errors are dropped when no such value is cascaded.
		/// </summary>
		[CascadingParameter(Name = "MainLayout")]
		public MainLayout MainLayout { get; set; }

		private Test SelectedTest { get; set; }

		private ObservableCollection<TestViewModel> ClientTests { get; set; }

		/// <summary>
		/// Combo box entries for the open details window; each Id is a key in _printerEventings.
		/// </summary>
		public ExtendedObservableCollection<ComboBoxModel> AvailablePrintingEvents { get; set; }
		public Guid SelectedPrintingEventId { get; set; }

		/// <summary>
		/// Contains no await, so the method runs synchronously. GetTests runs first, so ClientTests
		/// is set before the first render. The dictionary and the combo collection must exist
		/// before ShowDetailsCommandHandler, which clears both.
		/// </summary>
		protected override async Task OnInitializedAsync()
		{
			GetTests();

			StaticProcessor.GetInstance().SubscribeTestProcessorTestsCollectionChanged(TestsCollectionChangedHandler);
			StaticProcessor.GetInstance().SubscribeTestProcessorTestChanged(TestChangedHandler);

			_printerEventings = new Dictionary<Guid, PrinterEventing>();
			AvailablePrintingEvents = new ExtendedObservableCollection<ComboBoxModel>();
		}

		/// <summary>
		/// Any change to any test only forces a re-render; the grid's view models are not rebuilt
		/// here.
		/// </summary>
		private void TestChangedHandler(object sender, TestChangedEventArgs e)
		{
			UpdateUi();
        }

        private void TestsCollectionChangedHandler(object sender, EventArgs e)
        {
            // Reloads the whole list whenever the processor's test collection changes.
            GetTests();
        }

        private void GetTests()
        {
	        // Materializes the processor's tests, wraps each in a TestViewModel, and orders them
	        // by StartTime, newest first.
	        var tests = StaticProcessor.GetInstance().GetAllTests().ToList();
            ClientTests = new ObservableCollection<TestViewModel>(tests.Select(t => new TestViewModel(t)).OrderByDescending(t => t.StartTime));
        }

		private async void UpdateUi()
		{
			// The processor may raise events off the renderer's dispatcher, so StateHasChanged is
			// marshalled through InvokeAsync. Any exception it throws is swallowed.
			await InvokeAsync(() =>
			{
				try
				{
					this.StateHasChanged();

				}
				catch (Exception)
				{
					return;
				}
			});
		}

		/// <summary>
		/// Returns the number of open clips, meaning clips that are not Missing, OkOnRetest or Ok.
		/// If there are none, it returns the board's total clip count, which can itself be 0. If an
		/// error occurs, it reports it and returns 1.
		/// </summary>
		private int getMaxClipsForProgressbar(TestViewModel test)
		{
			try
			{
				var count = test.Test.Board.Clips.Count(c =>
					c.TestState != ClipTestState.Missing &&
					c.TestState != ClipTestState.OkOnRetest &&
					c.TestState != ClipTestState.Ok);

				return count > 0 ? count : test.Test.Board.Clips.Count;
			}
			catch (Exception ex)
			{
				MainLayout?.ShowError(ex.ToString());
				return 1;
			}
		}

		/// <summary>
		/// Builds the inline style for the Status and Result cells. The background starts green
		/// when Result is IO and red otherwise, and turns orange while Status is Scanning, Init or
		/// External, whatever the result. If an error occurs, the cell gets no style.
		/// </summary>
		private string GetConditionalCellStyle(TestViewModel test)
		{
			try
			{
				var backgroundColor = test.Test.Result == TestResult.IO
					? ThemeManager.EmeraldColor
					: ThemeManager.RedColor;

				if (test.Test.Status == TestStatus.Scanning || test.Test.Status == TestStatus.Init ||
				    test.Test.Status == TestStatus.External)
				{
					backgroundColor = ThemeManager.OrangeColor;
				}

				// The color's R, G, B and A components are inserted into rgba() as they are.
				var combinedStyle = $"background-color: rgba({backgroundColor.R}, {backgroundColor.G}, {backgroundColor.B}, {backgroundColor.A});";

				combinedStyle +=
					"margin: 0px; height: 100%; padding: 5px; font-size: 20px; display: flex; align-items: center;";

				return combinedStyle;
			}
			catch (Exception ex)
			{
				MainLayout?.ShowError(ex.ToString());
				return string.Empty;
			}
		}

		private bool isVisible { get; set; }

		/// <summary>
		/// Only sets the flag; the window opens on the next render of this component.
		/// </summary>
		public void ShowWindow()
		{
			isVisible = true;
		}
		public void CloseWindow()
		{
			isVisible = false;
		}

		private async Task ShowDetailsCommandHandler(GridCommandEventArgs args)
		{
			await InvokeAsync(() =>
			{

				// Item must be the row's TestViewModel; anything else reports "Test not found" and
				// leaves the window closed.
				if (((TableGridBaseCommandEventArgs)args).Item is not TestViewModel test)
				{
					MainLayout?.ShowError("Test not found");
					return;
				}

				SelectedTest = test.Test;

				// The null-conditional access turns missing client settings into a null list,
				// which the check below handles in the same way as an empty one.
				List<PrinterEventing> printerEventings =
					StaticProcessor.GetInstance().GetClientSettings(SelectedTest.ClientId)?.PrintingEvents;

				// The previous test's list and selection are cleared first, so a client with no
				// printing events leaves the list empty and nothing selected.
				_printerEventings.Clear();
				AvailablePrintingEvents.Clear();
				SelectedPrintingEventId = default(Guid);

				if (printerEventings is not null && printerEventings.Any())
				{

					foreach (var selectedTestEventing in printerEventings)
					{
						// A fresh Guid per entry means combo Ids are only valid until the next
						// time the details window is opened, when both collections are rebuilt.
						var id = Guid.NewGuid();
						_printerEventings.Add(id, selectedTestEventing);
						AvailablePrintingEvents.Add(new ComboBoxModel(id,
							$"{selectedTestEventing.Name} | {selectedTestEventing.LabelName} | {selectedTestEventing.PrinterName}"));
					}

					// Preselects the first entry so Print is enabled right away. For example, two
					// configured events give two entries, and the first one is selected.
					SelectedPrintingEventId = AvailablePrintingEvents.First().Id;
				}

				ShowWindow();
			});
		}

		private async Task Print()
		{
			try
			{
				// Looks up the configuration by the selected Id and passes its serialized text
				// along with the test. An Id with no entry throws KeyNotFoundException, which is
				// caught and shown.
				StaticProcessor.GetInstance().HandleActionPrint(SelectedTest,
					_printerEventings[SelectedPrintingEventId].Serialize().ToString());
			}
			catch (Exception e)
			{
				MainLayout?.ShowError(e.ToString());
			}
		}

		/// <summary>
		/// Removes the subscriptions made in OnInitializedAsync. It passes the same method groups,
		/// which create delegates equal to the ones subscribed.
		/// </summary>
		public void Dispose()
		{
			try
			{
				StaticProcessor.GetInstance().UnsubscribeTestProcessorTestsCollectionChanged(TestsCollectionChangedHandler);
				StaticProcessor.GetInstance().UnsubscribeTestProcessorTestChanged(TestChangedHandler);
			}
            catch (Exception ex)
            {
                MainLayout?.ShowError(ex.ToString());
            }
        }
    }
}
