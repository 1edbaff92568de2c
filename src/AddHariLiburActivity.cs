/*
 * Lets the user pick a date and enter a description, then posts them to the service as a HariLibur
 * record. DateSelect_OnClick writes the picked date into the Tanggal view as dd/MM/yyyy, and the
 * submit handler parses that text back with the same format, so the two must stay in step. The
 * submit handler checks both inputs and network connectivity before sending. It closes the screen
 * only when the service's reply starts with "1".
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using CyvoNor.Fragments;
using CyvoNor.Helpers;
using CyvoNor.ViewModel;
using static Android.Support.V4.Widget.SwipeRefreshLayout;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CyvoNor
{
    [Activity(Label = "AddHariLiburActivity", Theme = "@style/HomeTheme")]
    public class AddHariLiburActivity : BaseActivity
    {
        /// <summary>
        /// Holds the picked date as text. It is a field so that the picker callback and the submit
        /// handler can share it.
        /// </summary>
        private TextView Tanggal;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.AddHariLibur);

            Tanggal = FindViewById<TextView>(Resource.Id.AddHariLiburTanggal);
            ImageButton TanggalPicker = FindViewById<ImageButton>(Resource.Id.btnAddHariLiburTanggal);               
            TextInputEditText KeteranganLibur = FindViewById<TextInputEditText>(Resource.Id.AddHariLiburKeterangan);               
            Button btnAddHariLibur = FindViewById<Button>(Resource.Id.btnAddHariLibur);                
            View NoConnectionMessageLayout = FindViewById(Resource.Id.NoConnection);
            // The no-connection message stays hidden until a submit finds no connection, and the
            // next connected submit hides it again.
            NoConnectionMessageLayout.Visibility = ViewStates.Gone;

            TanggalPicker.Click += DateSelect_OnClick;
            btnAddHariLibur.Click += (sender,e) => {

                // Text equal to "Pilih tanggal" counts as no date picked. Any other text must
                // parse as dd/MM/yyyy below, or ParseExact throws into the catch.
                if(Tanggal.Text == "Pilih tanggal")
                {
                    Toast.MakeText(this, "Tanggal libur belum diisi", ToastLength.Long).Show();
                    return;
                }
                // Only an empty description is rejected; text made of spaces passes.
                if (KeteranganLibur.Text == "")
                {
                    Toast.MakeText(this, "Deskripsi libur belum diisi", ToastLength.Long).Show();
                    return;
                }
                if (CheckNetworkConnection.isConnectedToInternet())
                {
                    // Disabled while the request runs so the record is not posted twice. Every
                    // failure path below re-enables it, and success closes the activity.
                    btnAddHariLibur.Enabled = false;
                    NoConnectionMessageLayout.Visibility = ViewStates.Gone;
                    try { 
                        using (var HttpClient = new HttpClient())
                        {
                            var HLibur = new HariLibur
                            {
                                Tanggal = DateTime.ParseExact(Tanggal.Text, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture),
                                KeteranganHariLibur = KeteranganLibur.Text,
                            };
                            var data = JsonConvert.SerializeObject(HLibur);
                            var stringContent = new StringContent(data, UTF8Encoding.UTF8, "application/json");
                            var url = "http://service.example/api/HariLibur/AddhariLibur";

                            // Result blocks the calling thread until the reply arrives. If the
                            // request fails, the exception arrives wrapped, and the catch below
                            // shows its message.
                            var response = HttpClient.PostAsync(url, stringContent).Result;

                            if (response.IsSuccessStatusCode)
                            {
                                var getToken = response.Content.ReadAsStringAsync().Result;
                                // The body is a JSON string, and after decoding, the part before
                                // the first '|' is the status. For example, "1|..." succeeds and
                                // "0|..." is reported as an already registered date.
                                var replyMessage = JsonConvert.DeserializeObject<string>(getToken);
                                var message = replyMessage.Split('|');

                                    if (message.First() == "1")
                                    {
                                        Toast.MakeText(this, "Berhasil menambahkan hari libur", ToastLength.Long).Show();
                                        Finish();
                                    }
                                    else
                                    {
                                        // Any status other than "1" is shown as the duplicate-date
                                        // message.
                                        Toast.MakeText(this, "Tanggal libur sudah terdaftar", ToastLength.Long).Show();
                                        btnAddHariLibur.Enabled = true;
                                    }
                            }
                            else
                            {
                                  // A non-success HTTP status is shown as a connection problem,
                                  // and the button is enabled again for a retry.
                                  Toast.MakeText(this, "Koneksi terganggu, silahkan coba lagi", ToastLength.Long).Show();
                                  btnAddHariLibur.Enabled = true;
                            }
                        }
                            
                      }
                      catch (Exception ex)
                      {
                            Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
                            btnAddHariLibur.Enabled = true;
                      }

                }
                else
                {
                    NoConnectionMessageLayout.Visibility = ViewStates.Visible;
                }


            };
        }



        /// <summary>
        /// Opens the date picker. The delegate given to it formats the chosen date in the same
        /// dd/MM/yyyy pattern that the submit handler parses.
        /// </summary>
        private void DateSelect_OnClick(object sender, EventArgs eventArgs)
        {
            DatePickerFragment frag = DatePickerFragment.NewInstance(delegate (DateTime time)
            {

                Tanggal.Text = time.ToString("dd/MM/yyyy");

            });
            frag.Show(FragmentManager, DatePickerFragment.TAG);
        }


    }
}
