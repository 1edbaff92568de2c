/*
 * Shows one bitmap, passed to the constructor, in the ImageView of an inflated fragment_pager
 * layout.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace CyvoNor.Fragments
{
    public class PagerFragment : Android.App.Fragment
    {
        Bitmap bm { get; set; }

        /// <summary>
        /// Android re-creates fragments through the public parameterless constructor. A fragment
        /// made this way has bm null, so its ImageView shows no image.
        /// </summary>
        public PagerFragment()
        {
        }

        public PagerFragment(Bitmap bm)
        {
            this.bm = bm;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_pager, container, false);
            ImageView image = (ImageView)view.FindViewById(Resource.Id.image);
            image.SetImageBitmap(bm);

            return view;
        }
    }
}
