using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Web.Data
{
    /// <summary>A row of the clients page.</summary>
    public class ClientViewModel
    {
        public string ClientId { get; set; }
        public int SessionCount { get; set; }
        public bool IsCreated { get; set; }
        public string Workplace { get; set; }
        public DateTime? Created { get; set; }
        public DateTime? Changed { get; set; }
    }

    /// <summary>A row of the clips-to-test grid of the master data page.</summary>
    public class ClipToTestViewModel
    {
        public int Led { get; set; }
        public string Variant { get; set; }
        public string Board { get; set; }
    }

    /// <summary>A row of the tests page.</summary>
    public class TestViewModel
    {
        public TestViewModel(Test test)
        {
            Test = test;
        }

        public Test Test { get; }
        public DateTime StartTime => Test.StartTime;
        public DateTime FinishTime => Test.FinishTime;

        /// <summary>Clips that passed (Ok or OkOnRetest).</summary>
        public int IoClips => Test.Board?.Clips?.Count(c => c.TestState == ClipTestState.Ok || c.TestState == ClipTestState.OkOnRetest) ?? 0;
    }

    /// <summary>An entry of a combo box: its value and its text.</summary>
    public class ComboBoxModel
    {
        public ComboBoxModel(Guid id, string name)
        {
            Id = id;
            Name = name;
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>A component that DynamicComponent renders, with its parameters.</summary>
    public class ComponentMetadata
    {
        public string Name { get; set; }
        public Dictionary<string, object> Parameters { get; set; }
    }
}
