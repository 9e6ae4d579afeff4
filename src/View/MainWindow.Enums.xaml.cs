/*
 * Declares two enums nested in MainWindow: a combinable bit-flag set of execution states and a
 * list of monitor item view kinds.
 */
using System;
using System.Windows;

namespace GaldaLix.View
{
    public partial class MainWindow : Window
    {
        [Flags]
        public enum ExecutionState : uint
        {
            Null = 0u,
            SystemRequired = 1u,
            DisplayRequired = 2u,
            /// <summary>
            /// The top bit of the uint (2^31), so ORing it with the lower flags never overlaps
            /// them.
            /// </summary>
            Continuous = 2147483648u
        }

        public enum MonitorItemViewKind
        {
            Null = 0,
            /// <summary>
            /// Implicitly numbered 1, then 2 to 4 for the following members, leaving 0 to Null, the
            /// default value.
            /// </summary>
            DetailListView,
            GroupView,
            ErrorListView,
            FwUpdateListView
        }
    }
}
