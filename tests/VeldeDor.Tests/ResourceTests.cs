using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using SolreRen.AutomaticUpdateSystems;
using Xunit;

namespace VeldeDor.Tests
{
    public class ResourceTests
    {
        // Properties.Resources and the forms are not compiled yet (and are internal), so the managers are
        // built here with the base names that Resources.Designer.cs and ComponentResourceManager(typeof(MainWindow)) use.
        [Fact]
        public void BitmapIconAndBuzzerLoadUnderTheNamesTheCodeReads()
        {
            var Asm = typeof(ExVersion).Assembly;
            var Res = new ResourceManager("VeldeDor.Properties.Resources", Asm);
            Assert.IsType<Bitmap>(Res.GetObject("unkown"));
            Assert.NotNull(Res.GetStream("Buzzer"));
            Assert.IsType<Bitmap>(new ResourceManager("VeldeDor.Resources.Rift.ResourceRift", Asm).GetObject("rouge"));
            var Ico = (Icon)new ResourceManager("VeldeDor.MainWindow", Asm).GetObject("$this.Icon");
            using (var Window = new Form { Icon = Ico })
            {
                Window.Show();
            }
        }
    }
}
