using System;
using System.Windows;
using System.Windows.Input;

namespace MelroRia.Presentation.Mvvm
{
    /// <summary>
    /// Shows the wait cursor over the application for as long as the returned object is not
    /// disposed. Nested wait states each put back the cursor that was in force when they started.
    /// </summary>
    public static class WaitStateManager
    {
        public static IDisposable StartWaitState()
        {
            return new WaitState();
        }

        private sealed class WaitState : IDisposable
        {
            private readonly Cursor _previousCursor;

            public WaitState()
            {
                _previousCursor = Mouse.OverrideCursor;
                Mouse.OverrideCursor = Cursors.Wait;
            }

            public void Dispose()
            {
                Mouse.OverrideCursor = _previousCursor;
            }
        }
    }
}
