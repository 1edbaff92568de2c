using Android.App;
using Android.Views;

namespace CyvoNor
{
    [Activity(Label = "LogSearchActivity", Theme = "@style/HomeTheme")]
    public class LogSearchActivity : BaseActivity
    {

    }
}
