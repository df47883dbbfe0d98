/*
 * Borderless loading window whose only content is a marquee progress bar.
 */
using DevExpress.Xpf.Core;

namespace SelteFen.Windows {
    public partial class LoadingWindow {
        public LoadingWindow() {
            InitializeComponent();
        }
    }
}
