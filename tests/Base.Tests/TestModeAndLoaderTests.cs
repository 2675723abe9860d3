/*
 * Checks the three test modes that TestModesLoader imports, and the plug-in loaders that scan a
 * folder for assemblies. Mode imports the modes afresh on each call and picks one by exact name.
 * Next wraps a Clip with a starting TestState and the ForceTest and IsReferenceClip flags, then
 * asks the mode for its next state. The theory writes two throwing plug-in assemblies next to the
 * loaders' own assembly and runs the named loader through reflection. It deletes both files again
 * whatever the outcome.
 */
using System.ComponentModel.Composition;
using System.Reflection;
using System.Reflection.Emit;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Interfaces;

namespace Cliptest.Tests;

public class TestModeAndLoaderTests
{
    /// <summary>
    /// Fails the calling test with the loader's error text if the import fails. An unknown name
    /// still returns null past the null-forgiving operator, so it only shows up later as a null
    /// mode.
    /// </summary>
    private static ITestMode Mode(string name)
    {
        var loader = new TestModesLoader();
        Assert.True(loader.DoImport(out var error), error);
        return loader.GetComponentByName(name)!;
    }

    private static ClipTestState Next(ITestMode mode, ClipTestState from, ClipState state, TestType type, bool forceTest = false, bool reference = false) =>
        mode.GetNextState(state, new Clip { TestState = from, ForceTest = forceTest, IsReferenceClip = reference }, type);

    [Fact]
    public void TestModesLoaderFindsTheThreeTestModes()
    {
        var loader = new TestModesLoader();
        Assert.True(loader.DoImport(out _));
        // Names are compared after sorting, so import order does not matter. The lower-case lookup
        // must return null, which shows that GetComponentByName compares names case-sensitively.
        Assert.Equal(new[] { "Clips Pressed Once", "Clips Remain Pressed", "Unpressed Clips" }, loader.GetAllComponents().Select(m => m.Name).OrderBy(n => n));
        Assert.Null(loader.GetComponentByName("clips pressed once"));
    }

    [Fact]
    public void ClipsPressedOnce()
    {
        var mode = Mode("Clips Pressed Once");
        // In this mode a Pressed clip goes from NotTested to ClipPressedInTest with or without
        // ForceTest, and a release drops it back to NotTested. An EmptyTest yields
        // ClipPressedInTest even for NotPressed or for a reference clip, and a press after
        // ClipNotPressedInTest gives Tested.
        Assert.Equal(ClipTestState.ClipPressedInTest, Next(mode, ClipTestState.NotTested, ClipState.Pressed, TestType.ClipTest, forceTest: true));
        Assert.Equal(ClipTestState.ClipPressedInTest, Next(mode, ClipTestState.NotTested, ClipState.Pressed, TestType.ClipTest));
        Assert.Equal(ClipTestState.NotTested, Next(mode, ClipTestState.ClipPressedInTest, ClipState.NotPressed, TestType.ClipTest));
        Assert.Equal(ClipTestState.ClipPressedInTest, Next(mode, ClipTestState.NotTested, ClipState.NotPressed, TestType.EmptyTest));
        Assert.Equal(ClipTestState.ClipPressedInTest, Next(mode, ClipTestState.NotTested, ClipState.Pressed, TestType.EmptyTest, reference: true));
        Assert.Equal(ClipTestState.Tested, Next(mode, ClipTestState.ClipNotPressedInTest, ClipState.Pressed, TestType.ClipTest));
        // GetInitialState returns NotTested here both for a clip still NotTested and for one left
        // in ClipNotPressedInTest.
        Assert.Equal(ClipTestState.NotTested, mode.GetInitialState(new Clip { TestState = ClipTestState.NotTested }, 0));
        Assert.Equal(ClipTestState.NotTested, mode.GetInitialState(new Clip { TestState = ClipTestState.ClipNotPressedInTest }, 0));
    }

    [Fact]
    public void ClipsRemainPressed()
    {
        var mode = Mode("Clips Remain Pressed");
        // Here a press moves NotTested or ClipReleasedInTest to ClipPressedInTest, and an
        // EmptyTest does the same without a press. A NotPressed reading after Tested gives
        // ClipNotPressedInTest.
        Assert.Equal(ClipTestState.ClipPressedInTest, Next(mode, ClipTestState.NotTested, ClipState.Pressed, TestType.ClipTest));
        Assert.Equal(ClipTestState.ClipPressedInTest, Next(mode, ClipTestState.ClipReleasedInTest, ClipState.Pressed, TestType.ClipTest));
        Assert.Equal(ClipTestState.ClipPressedInTest, Next(mode, ClipTestState.ClipReleasedInTest, ClipState.NotPressed, TestType.EmptyTest));
        Assert.Equal(ClipTestState.ClipNotPressedInTest, Next(mode, ClipTestState.Tested, ClipState.NotPressed, TestType.ClipTest));
        Assert.Equal(ClipTestState.NotTested, mode.GetInitialState(new Clip { TestState = ClipTestState.NotTested }, 0));
        // Unlike the first mode, a clip already Tested starts in ClipPressedInTest rather than
        // NotTested.
        Assert.Equal(ClipTestState.ClipPressedInTest, mode.GetInitialState(new Clip { TestState = ClipTestState.Tested }, 0));
    }

    [Fact]
    public void UnpressedClips()
    {
        var mode = Mode("Unpressed Clips");
        // With the same 5-second MaxPressTime, the second argument 3 keeps an Ok clip NotTested,
        // while ForceTest or the argument 10 turn it into ClipPressedInTest. OutOfGauge is kept as
        // it is.
        var pressedBefore = new ClipStatusLogInfo { MaxPressTime = TimeSpan.FromSeconds(5) };
        Assert.Equal(ClipTestState.NotTested, mode.GetInitialState(new Clip { TestState = ClipTestState.Ok, ClipStatusLogInfoPre = pressedBefore }, 3));
        Assert.Equal(ClipTestState.ClipPressedInTest, mode.GetInitialState(new Clip { TestState = ClipTestState.Ok, ClipStatusLogInfoPre = pressedBefore, ForceTest = true }, 3));
        Assert.Equal(ClipTestState.ClipPressedInTest, mode.GetInitialState(new Clip { TestState = ClipTestState.Ok, ClipStatusLogInfoPre = pressedBefore }, 10));
        Assert.Equal(ClipTestState.OutOfGauge, mode.GetInitialState(new Clip { TestState = ClipTestState.OutOfGauge }, 3));
        Assert.Equal(ClipTestState.ClipPressedInTest, Next(mode, ClipTestState.NotTested, ClipState.Pressed, TestType.ClipTest, forceTest: true));
    }

    /// <summary>
    /// Each row pairs the assembly name the loader must accept, the contract its plug-in exports,
    /// and the loader class name, which the theory resolves in the loaders' own namespace.
    /// </summary>
    public static TheoryData<string, Type, string> Loaders => new()
    {
        { "DORLELIO.Cliptest.Service.BackendPlugin", typeof(IBackend), nameof(BackendLoader) },
        { "DORLELIO.Cliptest.Interface.Plugin", typeof(IProductionServer), nameof(ProductionInterfaceLoader) },
        { "DORLELIO.Cliptest.PrintingPlugin", typeof(IPrinter), nameof(PrinterLoader) },
        { "DORLELIO.Cliptest.Plugin.Web", typeof(IWebComponent), nameof(WebComponentLoader) },
    };

    [Theory]
    [MemberData(nameof(Loaders))]
    public void LoaderFindsPluginByFilePattern(string pluginName, Type contract, string loaderName)
    {
        // The loaders scan the folder of DORLELIO.Cliptest.Interfaces.dll: a plug-in named by the pattern and one that is not.
        var folder = Path.GetDirectoryName(typeof(BackendLoader).Assembly.Location)!;
        // The second name holds the accepted name with text before and after it, so a loader
        // matching on a mere substring would also pick it up; the assertion allows only the first.
        var matching = WritePlugin(folder, pluginName, contract);
        var other = WritePlugin(folder, "Other." + pluginName + "X", contract);
        try
        {
            // The loader type is looked up by name because the theory passes it as a string.
            // DoImport is called through reflection, so its out parameter can be read back from
            // args[0] after the call.
            dynamic loader = Activator.CreateInstance(typeof(BackendLoader).Assembly.GetType("DORLELIO.Cliptest.Interfaces." + loaderName)!)!;
            string error = null;
            var args = new object[] { error };
            Assert.True((bool)loader.GetType().GetMethod("DoImport").Invoke(loader, args), (string)args[0]);
            IEnumerable<object> found = loader.GetAllComponents();
            // Only the assembly written under the exact plug-in name may supply components; a
            // component from the other file, or none at all, fails here.
            Assert.Equal(new[] { pluginName }, found.Select(c => c.GetType().Assembly.GetName().Name));
        }
        finally
        {
            // Both files are removed even when an assertion fails, so a later run does not find
            // leftover plug-ins in the folder.
            File.Delete(matching);
            File.Delete(other);
        }
    }

    /// <summary>
    /// Writes an assembly with one [Export(contract)] class implementing the contract (every member throws).
    /// </summary>
    private static string WritePlugin(string folder, string name, Type contract)
    {
        // typeof(object).Assembly is the core assembly that the saved metadata refers to for base
        // types.
        var assembly = new PersistedAssemblyBuilder(new AssemblyName(name), typeof(object).Assembly);
        var type = assembly.DefineDynamicModule(name).DefineType(name + ".Plugin", TypeAttributes.Public | TypeAttributes.Class, null, new[] { contract });
        // The Export attribute carries the contract type, which lets a composition import of that
        // contract find the class.
        type.SetCustomAttribute(new CustomAttributeBuilder(typeof(ExportAttribute).GetConstructor(new[] { typeof(Type) })!, new object[] { contract }));
        type.DefineDefaultConstructor(MethodAttributes.Public);
        // Methods of the contract and of every interface it inherits are collected, property and
        // event accessors included, since the type must implement all of them to be created.
        foreach (var method in contract.GetMethods().Concat(contract.GetInterfaces().SelectMany(i => i.GetMethods())))
        {
            // Each method becomes an explicit private implementation named after its declaring
            // type, so equal method names from two interfaces do not clash.
            var impl = type.DefineMethod(method.DeclaringType!.FullName + "." + method.Name, MethodAttributes.Private | MethodAttributes.Virtual | MethodAttributes.Final | MethodAttributes.HideBySig | MethodAttributes.NewSlot);
            // Generic methods get parameters with the same names and constraint flags. Map then
            // swaps a method generic parameter in a signature for the builder parameter at the
            // same position and leaves other types unchanged.
            var generic = method.IsGenericMethodDefinition ? impl.DefineGenericParameters(method.GetGenericArguments().Select(a => a.Name).ToArray()) : Array.Empty<GenericTypeParameterBuilder>();
            foreach (var (parameter, argument) in generic.Zip(method.GetGenericArguments()))
            {
                parameter.SetGenericParameterAttributes(argument.GenericParameterAttributes);
            }
            Type Map(Type t) => t.IsGenericMethodParameter ? generic[t.GenericParameterPosition] : t;
            impl.SetReturnType(Map(method.ReturnType));
            impl.SetParameters(method.GetParameters().Select(p => Map(p.ParameterType)).ToArray());
            var il = impl.GetILGenerator();
            // The body only throws NotImplementedException; the theory never calls a member, it
            // only needs a type that loads and exports.
            il.Emit(OpCodes.Newobj, typeof(NotImplementedException).GetConstructor(Type.EmptyTypes)!);
            il.Emit(OpCodes.Throw);
            // DefineMethodOverride binds the private method to the interface slot, which its name
            // alone would not do.
            type.DefineMethodOverride(impl, method);
        }
        // CreateType must finish before Save, which writes the dll under the assembly's name so
        // the loader sees the file name it filters on.
        type.CreateType();
        var path = Path.Combine(folder, name + ".dll");
        assembly.Save(path);
        return path;
    }
}
