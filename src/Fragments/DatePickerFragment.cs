/*
 * Shows a date picker dialog that opens on today's date and passes the chosen date to the callback
 * given to NewInstance.
 */
using System;
using Android.App;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace CyvoNor.Fragments
{
    public class DatePickerFragment : DialogFragment,
                                        DatePickerDialog.IOnDateSetListener
    {
        // TAG can be any string of your choice.

        public static readonly string TAG = "X:" + typeof(DatePickerFragment).Name.ToUpper();

        // Initialize this value to prevent NullReferenceExceptions.

        Action<DateTime> _dateSelectedHandler = delegate { };



        /// <summary>
        /// The callback is set only here; a fragment built any other way keeps the no-op default.
        /// </summary>
        public static DatePickerFragment NewInstance( Action<DateTime> onDateSelected )
        {

            DatePickerFragment frag = new DatePickerFragment
            {
                _dateSelectedHandler = onDateSelected,
            };
            return frag;
        }



        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime currently = DateTime.Now;
            // DatePickerDialog counts months from zero, so March (3) is passed as 2.
            DatePickerDialog dialog = new DatePickerDialog(Activity,Resource.Style.MyAlertDialogTheme, this, currently.Year, currently.Month - 1, currently.Day);
            return dialog;

        }

        public void OnDateSet(DatePicker view, int year,
            int monthOfYear, int dayOfMonth)
        {

            // Note: monthOfYear is 0-indexed, so we must add 1 when setting the date.

            DateTime selectedDate = new DateTime(year, monthOfYear + 1, dayOfMonth);
            Log.Debug(TAG, selectedDate.ToLongDateString());
            _dateSelectedHandler(selectedDate);
        }
    }
}
