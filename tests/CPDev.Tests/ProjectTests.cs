using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CPDev.Tests
{
    public class ProjectTests
    {
        [Fact]
        public void OpenShowsTheProjectInTheTree()
        {
            MDIForm main = App.Main;
            Assert.True(main.OpenProjectFile(App.CopySample()));
            TreeNode root = main.tvPOU.Nodes[0];
            Assert.Equal("Sample", root.Text);
            Assert.Equal(5, root.Nodes.Count);
            Assert.True(main.CloseProject());
        }
    }
}
