namespace VeldeDor.Tabs
{
    public class tabOverlay : System.Windows.Forms.Form
    {
        public tabOverlay()
        {
        }
    }
}
