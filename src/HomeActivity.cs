using Android.App;
using Android.Views;

namespace CyvoNor
{
    [Activity(Label = "HomeActivity", Theme = "@style/HomeTheme")]
    public class HomeActivity : BaseActivity
    {
        public View NoConnectionMessageLayout;
    }
}
