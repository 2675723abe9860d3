/*
 * Wraps delegates as a WPF ICommand: Execute passes its parameter to the execute delegate,
 * CanExecute asks the optional predicate, and change notification relies on
 * CommandManager.RequerySuggested, so WPF re-queries CanExecute whenever it suggests a requery.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;

#nullable enable
namespace DORLELIO.Cliptest.Base.Misc
{
	public class Command : ICommand
	{
		private readonly Func<object?, bool>? canExecuteHandler;

		private readonly Action<object?> executeHandler;

		/// <summary>
		/// Handlers go onto the static CommandManager.RequerySuggested event, so this class never
		/// raises the event itself.
		/// </summary>
		public event EventHandler? CanExecuteChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				CommandManager.RequerySuggested += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				CommandManager.RequerySuggested -= value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Command(Action<object?> executeHandler, Func<object?, bool>? canExecuteHandler)
		{
			this.executeHandler = executeHandler;
			this.canExecuteHandler = canExecuteHandler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Command(Action<object?> executeHandler)
			: this(executeHandler, null)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool CanExecute(object? parameter)
		{
			// Without a predicate the command is always enabled.
			if (canExecuteHandler == null)
			{
				return true;
			}
			return canExecuteHandler(parameter);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Execute(object? parameter)
		{
			executeHandler(parameter);
		}
	}
}
