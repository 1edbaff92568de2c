/*
 * Binds lists of complaint logs and rating entries to RecyclerView rows and turns row taps into
 * events or server calls. Each bind copies fields from the view-model at that position into a view
 * holder. It decrypts name and email fields, reformats the complaint timestamp, and shows or hides
 * buttons based on the row's status and the access key stored in AppPreferences. For "In Progress"
 * rows, the pause and resume buttons ask for confirmation, check connectivity, call an SLA
 * endpoint through GetData, toast the returned message and swap the two buttons. Edit, delete and
 * profile taps arrive as position callbacks from the holders and are re-raised as adapter events.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CyvoNor.Helpers;
using CyvoNor.ViewHolder;
using CyvoNor.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Json;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace CyvoNor.Adapter
{
    /// <summary>
    /// Adapter for the general complaint list; rows are inflated from item_open and bound to
    /// LogViewHolder.
    /// </summary>
    class LogAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Used for alert dialogs, toasts and starting the dialer activity, and passed to
        /// AppPreferences in the constructor.
        /// </summary>
        public Context mContext;
        /// <summary>
        /// Held by reference, not copied, so a caller that changes this list must notify the
        /// adapter. Bind positions and each holder's LayoutPosition both index into it.
        /// </summary>
        public List<LogVM> mLogData;
        /// <summary>
        /// Each of these events carries the row position that the view holder reports to the
        /// matching private callback below.
        /// </summary>
        public event EventHandler<int> EditItemClick;
        public event EventHandler<int> DeleteItemClick;
        public event EventHandler<int> ProfileFollowByItemClick;
        public event EventHandler<int> ProfileRequestByItemClick;

        /// <summary>
        /// Read on every bind and in no other place; the access key it returns decides icons,
        /// hidden layouts and button visibility.
        /// </summary>
        AppPreferences ap;

        public LogAdapter(List<LogVM> mLogData, Context mContext)
        {
            this.mLogData = mLogData;
            this.mContext = mContext;

            ap = new AppPreferences(mContext);
        }

        /// <summary>
        /// Asked by the RecyclerView for the row count; a null list would throw here.
        /// </summary>
        public override int ItemCount => mLogData.Count();

        /// <summary>
        /// Every view that a branch can change is given an explicit value on each bind, because
        /// holders are recycled and would otherwise keep the previous row's state.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // OnCreateViewHolder only builds LogViewHolder instances, so this cast does not yield
            // null for holders from this adapter.
            LogViewHolder vh = holder as LogViewHolder;

            

            vh.LogComplainID.Text = mLogData[position].LogComplainID;
            // The requester name is stored encrypted, so it is decrypted with CryptorHelper's
            // shared key before display.
            vh.RequestBy_Name.Text = CryptorHelper.Decrypt(mLogData[position].RequestBy_Name, CryptorHelper.key, true);
            vh.Subject.Text = mLogData[position].Subject;
            vh.StatusName.Text = mLogData[position].StatusName;
            
            // The server text must match the month-first pattern exactly, or ParseExact throws and
            // the bind fails. A time of 2:05:09 PM, for example, is shown as 02:05 PM, with the
            // seconds dropped and the day moved first.
            DateTime reqDat = DateTime.ParseExact(mLogData[position].ComplainDateTime, "M/d/yyyy h:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture);
            vh.RequestDate.Text = reqDat.ToString("dd/MM/yyyy hh:mm tt");
            vh.SolvingTimeText.Text = mLogData[position].SolvingTimeText;
            vh.StatusApproval.Text = mLogData[position].StatusApproval;
            // Only null falls back to "-". An empty category name is shown as blank.
            vh.ProblemCategoryName.Text = mLogData[position].ProblemCategoryName ?? "-";

            // Both null and empty names show "-"; only a non-empty value is decrypted.
            if (!String.IsNullOrEmpty(mLogData[position].FollowUpBy_Name))
            {

                vh.FollowUpBy.Text = CryptorHelper.Decrypt(mLogData[position].FollowUpBy_Name, CryptorHelper.key, true);
            }
            else
            {
                vh.FollowUpBy.Text = "-";
            }

            // Unlike the fields around it, this one tests only for null, so an empty external name
            // is displayed as an empty string.
            if (mLogData[position].eksternalname != null)
            {

                vh.EksternalBy.Text = mLogData[position].eksternalname;
            }
            else
            {
                vh.EksternalBy.Text = "-";
            }
            

            // Despite the field name, the assign-by value shown is the decrypted email.
            if (!String.IsNullOrEmpty(mLogData[position].AssignBy_Email))
            {
                vh.AssignBy.Text = CryptorHelper.Decrypt(mLogData[position].AssignBy_Email, CryptorHelper.key, true);
            }
            else
            {
                vh.AssignBy.Text = "-";
            }

            vh.Extension.Text = mLogData[position].ExtLocation;

            if (!String.IsNullOrEmpty(mLogData[position].Phone))
            {

                vh.Phone.Text = mLogData[position].Phone;
            }
            else
            {
                vh.Phone.Text = "-";
            }

            // The approval section stays hidden for every row in this adapter.
            vh.StatusApprovalLayout.Visibility = ViewStates.Gone;
            // Resets the edit icon to edit_abu so a recycled holder does not keep the coloured
            // icon. The branches below switch it to edit_berwarna when needed.
            vh.btnEdit.SetImageResource(Resource.Drawable.edit_abu);

            // Only rows with exactly this status text get SLA pause and resume handling; the
            // comparison is case-sensitive.
            if (mLogData[position].StatusName == "In Progress")
            {
                if (ap.getAccessKey() != "GRP-LCsoc01")
                {
                    vh.btnEdit.SetImageResource(Resource.Drawable.edit_berwarna);
                }

                // The guard attaches one handler per holder for its whole life. That handler
                // therefore cannot capture the bind-time position, and it reads vh.LayoutPosition
                // when clicked instead.
                if (!vh.btnResumeSLA.HasOnClickListeners)
                {
                    vh.btnResumeSLA.Click += (object sender, EventArgs e) =>
                    {
                        var alert = new Android.App.AlertDialog.Builder(mContext, Resource.Style.AlertDialogTheme).Create();
                        alert.SetMessage("Resume waktu pengerjaan untuk problem ini?");
                        // The network call runs only after OK is pressed. Dismissing the dialog
                        // any other way does nothing.
                        alert.SetButton("OK", async (c, ev) =>
                        {
                            // Without connectivity, no request is sent and the buttons are left as
                            // they are.
                            if (CheckNetworkConnection.isConnectedToInternet())
                            {
                                try
                                {
                                    // LayoutPosition is the holder's current row at click time, so
                                    // the request targets the complaint the user actually tapped
                                    // even after recycling.
                                    var url = "http://ticketing.example/api/SLABase/ResumeSLA?LogComplainID=" + mLogData[vh.LayoutPosition].LogComplainID;
                                    var data = await GetData(url);
                                    // GetData returns a JsonValue. Its ToString is the JSON-quoted
                                    // text, and deserializing that into a String strips the quotes
                                    // and escapes to give the plain server message. A reply that
                                    // is not a JSON string throws and is caught below.
                                    var hasil = Newtonsoft.Json.JsonConvert.DeserializeObject<String>(data.ToString());

                                    Toast.MakeText(mContext, hasil, ToastLength.Short).Show();
                                    // After a successful resume, the pause button takes the resume
                                    // button's place, matching how the RESUME_SLA state is shown
                                    // on bind.
                                    vh.btnResumeSLA.Visibility = ViewStates.Gone;
                                    vh.btnResetSLA.Visibility = ViewStates.Visible;
                                }
                                catch (Exception ex)
                                {
                                    // Covers network, HTTP and parse failures; the message is
                                    // toasted and the buttons are left unchanged.
                                    Toast.MakeText(mContext, ex.Message, ToastLength.Long).Show();
                                }
                            }
                            else
                            {
                                Toast.MakeText(mContext, "Tidak terhubung ke jaringan", ToastLength.Long).Show();
                            }

                        });
                        alert.Show();
                    };
                }

                // btnResetSLA is the pause button: it calls the PauseSLA endpoint and, on success,
                // swaps back to showing resume.
                if (!vh.btnResetSLA.HasOnClickListeners)
                {
                    vh.btnResetSLA.Click += (object sender, EventArgs e) =>
                    {
                        var alert = new Android.App.AlertDialog.Builder(mContext, Resource.Style.AlertDialogTheme).Create();
                        alert.SetMessage("Pause waktu pengerjaan untuk problem ini?");
                        alert.SetButton("OK", async (c, ev) =>
                        {
                            if (CheckNetworkConnection.isConnectedToInternet())
                            {
                                try
                                {
                                    var url = "http://ticketing.example/api/SLABase/PauseSLA?LogComplainID=" + mLogData[vh.LayoutPosition].LogComplainID;
                                    var data = await GetData(url);
                                    var hasil = Newtonsoft.Json.JsonConvert.DeserializeObject<String>(data.ToString());

                                    Toast.MakeText(mContext, hasil, ToastLength.Short).Show();

                                    vh.btnResetSLA.Visibility = ViewStates.Gone;
                                    vh.btnResumeSLA.Visibility = ViewStates.Visible;
                                }
                                catch (Exception ex)
                                {
                                    Toast.MakeText(mContext, ex.Message, ToastLength.Long).Show();
                                }
                            }
                            else
                            {
                                Toast.MakeText(mContext, "Tidak terhubung ke jaringan", ToastLength.Long).Show();
                            }

                        });
                        alert.Show();
                    };
                }

                // A RESUME_SLA state means the SLA clock is running, so only the pause button is
                // offered. Any other value, including null, offers resume.
                if (mLogData[position].PauseOrResume == "RESUME_SLA")
                {
                    vh.btnResumeSLA.Visibility = ViewStates.Gone;
                    vh.btnResetSLA.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.btnResetSLA.Visibility = ViewStates.Gone;
                    vh.btnResumeSLA.Visibility = ViewStates.Visible;
                }
            }
           
            else
            {
                // Rows that are not in progress never show either SLA button.
                vh.btnResetSLA.Visibility = ViewStates.Gone;
                vh.btnResumeSLA.Visibility = ViewStates.Gone;

                // For completed rows, only the GRP-LCsoc01 access key gets the coloured edit icon.
                // This is the reverse of the in-progress rule above.
                if (mLogData[position].StatusName == "Completed")
                {
                    if (ap.getAccessKey() != "GRP-LCsoc01")
                    {
                        vh.btnEdit.SetImageResource(Resource.Drawable.edit_abu);
                    }
                    else
                    {

                        vh.btnEdit.SetImageResource(Resource.Drawable.edit_berwarna);
                    }
                }

            }

            // Attached once per holder. The number is read through LayoutPosition at tap time, so
            // it follows the row that is currently bound.
            if (!vh.btnCall.HasOnClickListeners)
            {
                vh.btnCall.Click += (object sender, EventArgs e) =>
                {
                    var uri = Android.Net.Uri.Parse("tel:" + mLogData[vh.LayoutPosition].Phone);
                    // Intent.ActionCall dials immediately instead of opening the dialer, which on
                    // Android requires the CALL_PHONE permission.
                    var intent = new Intent(Intent.ActionCall, uri);
                    mContext.StartActivity(intent);
                };
            }

            // For these two access keys, the category, requester and assignee sections are hidden.
            // SLA and call buttons are hidden only when the row is not in progress.
            if (ap.getAccessKey() == "GRP-OI5ded59d983e20ad4" || ap.getAccessKey() == "GRP-A11e70e7cfc09d92a")
            {
                vh.CategoryLayout.Visibility = ViewStates.Gone;
                vh.RequestByLayout.Visibility = ViewStates.Gone;
                vh.AssignByLayout.Visibility = ViewStates.Gone;

                if (mLogData[position].StatusName != "In Progress")
                {
                    vh.btnResetSLA.Visibility = ViewStates.Gone;
                    vh.btnResumeSLA.Visibility = ViewStates.Gone;
                    vh.btnCall.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                // For every other access key, the SLA buttons are hidden here even on in-progress
                // rows, which overrides the visibility set in the branch above.
                vh.btnResetSLA.Visibility = ViewStates.Gone;
                vh.btnResumeSLA.Visibility = ViewStates.Gone;
                vh.btnCall.Visibility = ViewStates.Visible;
            }

            // Runs last, so the phone value alone decides whether the call button is shown,
            // overriding both branches above. Null, empty or "-" hides it.
            if (!String.IsNullOrEmpty(mLogData[position].Phone) && mLogData[position].Phone != "-")
            {
                vh.btnCall.Visibility = ViewStates.Visible;
            }
            else
            {
                vh.btnCall.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Inflates item_open without attaching it to the parent, as RecyclerView requires, and
        /// gives the holder the four callbacks that raise this adapter's events.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new LogViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_open, parent, false), OnEditClick, OnDeleteClick, OnProfileFollowByItemClick, OnProfileRequestByItemClick);
        }

        /// <summary>
        /// The event is raised only if a subscriber exists. The position is passed through
        /// unchanged, so subscribers index mLogData with it.
        /// </summary>
        private void OnEditClick(int position)
        {
            EditItemClick?.Invoke(this, position);
        }

        private void OnDeleteClick(int position)
        {
            DeleteItemClick?.Invoke(this, position);
        }

        private void OnProfileFollowByItemClick(int position)
        {
            ProfileFollowByItemClick?.Invoke(this, position);
        }

        private void OnProfileRequestByItemClick(int position)
        {
            ProfileRequestByItemClick?.Invoke(this, position);
        }

        /// <summary>
        /// Sends a GET request to the given URL and parses the whole response body as JSON.
        /// Non-success HTTP statuses surface as exceptions from GetResponseAsync, which the click
        /// handlers catch.
        /// </summary>
        private async Task<JsonValue> GetData(string url)
        {
            // ConfigureAwait(false) lets the rest of this method run off the UI thread. The
            // callers' own awaits still resume on the UI context, which keeps their toast and
            // visibility updates legal.
            WebResponse response = await
                                      HttpWebRequest.Create(url).
                                      GetResponseAsync().ConfigureAwait(false);
            using (Stream stream = response.GetResponseStream())
            {
                // Parsing runs on the thread pool. It is awaited inside the using block, so the
                // stream is disposed only after JsonValue.Load has finished reading it.
                return await Task.Run(() => JsonValue.Load(stream)).ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Adapter for the in-progress list; rows are inflated from item_inprogress and bound to
    /// LogInProgressViewHolder. Most of its binding mirrors LogAdapter, with a separator line and a
    /// final SLA block added.
    /// </summary>
    class LogInProgressAdapter : RecyclerView.Adapter
    {
        public Context mContext;
        public List<LogVM> mLogData;
        public event EventHandler<int> EditItemClick;
        public event EventHandler<int> DeleteItemClick;
        public event EventHandler<int> ProfileFollowByItemClick;
        public event EventHandler<int> ProfileRequestByItemClick;

        AppPreferences ap;

        public LogInProgressAdapter(List<LogVM> mLogData, Context mContext)
        {
            this.mLogData = mLogData;
            this.mContext = mContext;

            ap = new AppPreferences(mContext);
        }

        public override int ItemCount => mLogData.Count();

        /// <summary>
        /// The steps run in order and later steps overwrite visibility set by earlier ones. The
        /// call button's final state comes from the phone check, and the SLA buttons' final state
        /// comes from the last block.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            LogInProgressViewHolder vh = holder as LogInProgressViewHolder;
            vh.LogComplainID.Text = mLogData[position].LogComplainID;
            vh.RequestBy.Text = CryptorHelper.Decrypt(mLogData[position].RequestBy_Name, CryptorHelper.key, true);
            vh.Subject.Text = mLogData[position].Subject;

            // Uses the same exact-format parse as LogAdapter, so a timestamp in any other layout
            // throws during bind.
            DateTime reqDat = DateTime.ParseExact(mLogData[position].ComplainDateTime, "M/d/yyyy h:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture);
            vh.RequestDate.Text = reqDat.ToString("dd/MM/yyyy hh:mm tt");

            vh.SolvingTimeText.Text = mLogData[position].SolvingTimeText;

            

            if (!String.IsNullOrEmpty(mLogData[position].FollowUpBy_Name))
            {

                vh.FollowUpBy.Text = CryptorHelper.Decrypt(mLogData[position].FollowUpBy_Name, CryptorHelper.key, true);
            }
            else
            {
                vh.FollowUpBy.Text = "-";
            }

            if (mLogData[position].eksternalname != null)
            {

                vh.EksternalBy.Text = mLogData[position].eksternalname;
            }
            else
            {
                vh.EksternalBy.Text = "-";
            }


            if (!String.IsNullOrEmpty(mLogData[position].AssignBy_Email))
            {
                vh.AssignBy.Text = CryptorHelper.Decrypt(mLogData[position].AssignBy_Email, CryptorHelper.key, true);
            }
            else
            {
                vh.AssignBy.Text = "-";
            }

            vh.Extension.Text = mLogData[position].ExtLocation;

            if (!String.IsNullOrEmpty(mLogData[position].Phone))
            {

                vh.Phone.Text = mLogData[position].Phone;
            }
            else
            {
                vh.Phone.Text = "-";
            }

            // Resets the edit icon for recycled holders before the status rules decide whether it
            // turns coloured.
            vh.btnEdit.SetImageResource(Resource.Drawable.edit_abu);

            // This first SLA block attaches the pause and resume handlers the first time an
            // in-progress row is bound to a holder. Later binds skip attaching because of the
            // HasOnClickListeners guards.
            if (mLogData[position].StatusName == "In Progress")
            {
                if (ap.getAccessKey() != "GRP-LCsoc01")
                {
                    vh.btnEdit.SetImageResource(Resource.Drawable.edit_berwarna);
                }

                // The handler is attached once and reads vh.LayoutPosition at click time, so it
                // keeps working after the holder is rebound to another row.
                if (!vh.btnResumeSLA.HasOnClickListeners)
                {
                    vh.btnResumeSLA.Click += (object sender, EventArgs e) =>
                    {
                        var alert = new Android.App.AlertDialog.Builder(mContext, Resource.Style.AlertDialogTheme).Create();
                        alert.SetMessage("Resume waktu pengerjaan untuk problem ini?");
                        alert.SetButton("OK", async (c, ev) =>
                        {
                            if (CheckNetworkConnection.isConnectedToInternet())
                            {
                                try
                                {
                                    var url = "http://ticketing.example/api/SLABase/ResumeSLA?LogComplainID=" + mLogData[vh.LayoutPosition].LogComplainID;
                                    var data = await GetData(url);
                                    var hasil = Newtonsoft.Json.JsonConvert.DeserializeObject<String>(data.ToString());

                                    Toast.MakeText(mContext, hasil, ToastLength.Short).Show();
                                    vh.btnResumeSLA.Visibility = ViewStates.Gone;
                                    vh.btnResetSLA.Visibility = ViewStates.Visible;
                                }
                                catch (Exception ex)
                                {
                                    Toast.MakeText(mContext, ex.Message, ToastLength.Long).Show();
                                }
                            }
                            else
                                Toast.MakeText(mContext, "Tidak terhubung ke jaringan", ToastLength.Long).Show();

                        });
                        alert.Show();
                    };
                }

                if (!vh.btnResetSLA.HasOnClickListeners)
                {
                    vh.btnResetSLA.Click += (object sender, EventArgs e) =>
                    {
                        var alert = new Android.App.AlertDialog.Builder(mContext, Resource.Style.AlertDialogTheme).Create();
                        alert.SetMessage("Pause waktu pengerjaan untuk problem ini?");
                        alert.SetButton("OK", async (c, ev) =>
                        {
                            if (CheckNetworkConnection.isConnectedToInternet())
                            {
                                try
                                {
                                    var url = "http://ticketing.example/api/SLABase/PauseSLA?LogComplainID=" + mLogData[vh.LayoutPosition].LogComplainID;
                                    var data = await GetData(url);
                                    var hasil = Newtonsoft.Json.JsonConvert.DeserializeObject<String>(data.ToString());

                                    Toast.MakeText(mContext, hasil, ToastLength.Short).Show();

                                    vh.btnResetSLA.Visibility = ViewStates.Gone;
                                    vh.btnResumeSLA.Visibility = ViewStates.Visible;
                                }
                                catch (Exception ex)
                                {
                                    Toast.MakeText(mContext, ex.Message, ToastLength.Long).Show();
                                }
                            }
                            else
                            {
                                Toast.MakeText(mContext, "Tidak terhubung ke jaringan", ToastLength.Long).Show();
                            }
                        });
                        alert.Show();
                    };
                }

                // Sets the initial pair from the server state: RESUME_SLA shows pause, anything
                // else shows resume. The final block below may override this.
                if (mLogData[position].PauseOrResume == "RESUME_SLA")
                {
                    vh.btnResumeSLA.Visibility = ViewStates.Gone;
                    vh.btnResetSLA.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.btnResetSLA.Visibility = ViewStates.Gone;
                    vh.btnResumeSLA.Visibility = ViewStates.Visible;
                }
            }

            else
            {
                vh.btnResetSLA.Visibility = ViewStates.Gone;
                vh.btnResumeSLA.Visibility = ViewStates.Gone;

                if (mLogData[position].StatusName == "Completed")
                {
                    if (ap.getAccessKey() != "GRP-LCsoc01")
                    {
                        vh.btnEdit.SetImageResource(Resource.Drawable.edit_abu);
                    }
                    else
                    {
                        vh.btnEdit.SetImageResource(Resource.Drawable.edit_berwarna);
                    }
                }
            }

            // The dial number comes from the row at tap time, not at bind time.
            if (!vh.btnCall.HasOnClickListeners)
            {
                vh.btnCall.Click += (object sender, EventArgs e) =>
                {
                    var uri = Android.Net.Uri.Parse("tel:" + mLogData[vh.LayoutPosition].Phone);
                    var intent = new Intent(Intent.ActionCall, uri);
                    mContext.StartActivity(intent);
                };
            }

            // Unlike LogAdapter, the category section stays visible here; only the requester and
            // assignee sections are hidden for these two keys.
            if (ap.getAccessKey() == "GRP-OI5ded59d983e20ad4" || ap.getAccessKey() == "GRP-A11e70e7cfc09d92a")
            {
                vh.RequestByLayout.Visibility = ViewStates.Gone;
                vh.AssignByLayout.Visibility = ViewStates.Gone;

                if(mLogData[position].StatusName != "In Progress")
                {
                    vh.btnResetSLA.Visibility = ViewStates.Gone;
                    vh.btnResumeSLA.Visibility = ViewStates.Gone;
                    vh.btnCall.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                // For all other keys, both SLA buttons are hidden and the call button is shown,
                // though the phone check that follows can still hide it.
                vh.btnResetSLA.Visibility = ViewStates.Gone;
                vh.btnResumeSLA.Visibility = ViewStates.Gone;
                vh.btnCall.Visibility = ViewStates.Visible;
            }

            // Final word on the call button: it is shown only when the phone is non-empty and not
            // the "-" placeholder.
            if (!String.IsNullOrEmpty(mLogData[position].Phone) && mLogData[position].Phone != "-")
            {
                vh.btnCall.Visibility = ViewStates.Visible;
            }
            else
            {
                vh.btnCall.Visibility = ViewStates.Gone;
            }

            // Hides the divider under the last row only. With three items, for example, position 2
            // hides the line and positions 0 and 1 show it.
            if (position == mLogData.Count() - 1)
            {
                vh.line.Visibility = ViewStates.Gone;
            }
            else
            {
                vh.line.Visibility = ViewStates.Visible;
            }


            // Final decision on SLA buttons. They can appear only for in-progress rows under
            // either of the two access keys; every other row ends the bind with both hidden.
            if (mLogData[position].StatusName == "In Progress" && (ap.getAccessKey() == "GRP-OI5ded59d983e20ad4" || ap.getAccessKey() == "GRP-A11e70e7cfc09d92a"))
            {
                if (ap.getAccessKey() != "GRP-LCsoc01")
                {
                    vh.btnEdit.SetImageResource(Resource.Drawable.edit_berwarna);
                }

                if (!vh.btnResumeSLA.HasOnClickListeners)
                {
                    vh.btnResumeSLA.Click += (object sender, EventArgs e) =>
                    {
                        var alert = new Android.App.AlertDialog.Builder(mContext, Resource.Style.AlertDialogTheme).Create();
                        alert.SetMessage("Resume waktu pengerjaan untuk problem ini?");
                        alert.SetButton("OK", async (c, ev) =>
                        {
                            if (CheckNetworkConnection.isConnectedToInternet())
                            {
                                try
                                {
                                    var url = "http://ticketing.example/api/SLABase/ResumeSLA?LogComplainID=" + mLogData[vh.LayoutPosition].LogComplainID;
                                    var data = await GetData(url);
                                    var hasil = Newtonsoft.Json.JsonConvert.DeserializeObject<String>(data.ToString());

                                    Toast.MakeText(mContext, hasil, ToastLength.Short).Show();
                                    // Inside this handler, the buttons swap only when the returned
                                    // text differs from this one literal message. When they do not
                                    // swap, the row keeps offering the same action so it can be
                                    // retried.
                                    if (hasil != "Koneksi terganggu, silahkan coba lagi")
                                    {

                                        vh.btnResumeSLA.Visibility = ViewStates.Gone;
                                        vh.btnResetSLA.Visibility = ViewStates.Visible;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Toast.MakeText(mContext, ex.Message, ToastLength.Long).Show();
                                }
                            }
                            else
                                Toast.MakeText(mContext, "Tidak terhubung ke jaringan", ToastLength.Long).Show();

                        });
                        alert.Show();
                    };
                }

                if (!vh.btnResetSLA.HasOnClickListeners)
                {
                    vh.btnResetSLA.Click += (object sender, EventArgs e) =>
                    {
                        var alert = new Android.App.AlertDialog.Builder(mContext, Resource.Style.AlertDialogTheme).Create();
                        alert.SetMessage("Pause waktu pengerjaan untuk problem ini?");
                        alert.SetButton("OK", async (c, ev) =>
                        {
                            if (CheckNetworkConnection.isConnectedToInternet())
                            {
                                try
                                {
                                    var url = "http://ticketing.example/api/SLABase/PauseSLA?LogComplainID=" + mLogData[vh.LayoutPosition].LogComplainID;
                                    var data = await GetData(url);
                                    var hasil = Newtonsoft.Json.JsonConvert.DeserializeObject<String>(data.ToString());

                                    Toast.MakeText(mContext, hasil, ToastLength.Short).Show();
                                    // Uses the same literal-message check as the resume handler: a
                                    // matching reply leaves the pause button in place.
                                    if (hasil != "Koneksi terganggu, silahkan coba lagi")
                                    {

                                        vh.btnResetSLA.Visibility = ViewStates.Gone;
                                        vh.btnResumeSLA.Visibility = ViewStates.Visible;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Toast.MakeText(mContext, ex.Message, ToastLength.Long).Show();
                                }
                            }
                            else
                            {
                                Toast.MakeText(mContext, "Tidak terhubung ke jaringan", ToastLength.Long).Show();
                            }  
                           
                        });
                        alert.Show();
                    };                   
                }

                // Re-applies the button pair from the server's PauseOrResume value, because the
                // hiding step for other keys runs before this block.
                if (mLogData[position].PauseOrResume == "RESUME_SLA")
                {
                    vh.btnResumeSLA.Visibility = ViewStates.Gone;
                    vh.btnResetSLA.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.btnResetSLA.Visibility = ViewStates.Gone;
                    vh.btnResumeSLA.Visibility = ViewStates.Visible;
                }
            }

            else
            {
                // Rows outside the in-progress-with-key case end with both SLA buttons hidden,
                // whatever earlier steps set.
                vh.btnResetSLA.Visibility = ViewStates.Gone;
                vh.btnResumeSLA.Visibility = ViewStates.Gone;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Only the edit callback and the two profile callbacks are handed to this holder type.
            return new LogInProgressViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_inprogress, parent, false), OnEditClick, OnProfileFollowByItemClick, OnProfileRequestByItemClick);
        }

        private void OnEditClick(int position)
        {
            EditItemClick?.Invoke(this, position);
        }

        private void OnDeleteClick(int position)
        {
            DeleteItemClick?.Invoke(this, position);
        }

        private void OnProfileFollowByItemClick(int position)
        {
            ProfileFollowByItemClick?.Invoke(this, position);
        }

        private void OnProfileRequestByItemClick(int position)
        {
            ProfileRequestByItemClick?.Invoke(this, position);
        }

        private async Task<JsonValue> GetData(string url)
        {

            WebResponse response = await
                                      HttpWebRequest.Create(url).
                                      GetResponseAsync().ConfigureAwait(false);
            using (Stream stream = response.GetResponseStream())
            {
                return await Task.Run(() => JsonValue.Load(stream)).ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Adapter for rows awaiting a rating; rows are inflated from item_rating, and the row's button
    /// taps are raised as RatingItemClick.
    /// </summary>
    class RatingAdapter : RecyclerView.Adapter
    {
        public Context mContext;
        public List<RatingVM> mRatingData;
        public event EventHandler<int> RatingItemClick;

        AppPreferences ap;

        /// <summary>
        /// The list is stored by reference, and the access key is read through the AppPreferences
        /// instance built here.
        /// </summary>
        public RatingAdapter(List<RatingVM> mRatingData, Context mContext)
        {
            this.mContext = mContext;
            this.mRatingData = mRatingData;

            ap = new AppPreferences(mContext);
        }

        public override int ItemCount => mRatingData.Count();

        /// <summary>
        /// Shows the ticket ID, subject, decrypted requester name and extension. The button's text
        /// or visibility depends on the access key.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            RatingViewHolder vh = holder as RatingViewHolder;

            vh.LogComplainID.Text = mRatingData[position].LogComplainID;
            vh.Subject.Text = mRatingData[position].Subject;
            vh.RequestBy.Text = CryptorHelper.Decrypt(mRatingData[position].RequestBy_Name, CryptorHelper.key, true);
            vh.Extension.Text = mRatingData[position].ExtLocation;


            // Under the GRP-LCsoc01 key the rating button is relabelled "Details". For any other
            // key it is made visible, keeping its layout text.
            if (ap.getAccessKey() == "GRP-LCsoc01") 
            {
                vh.btnRating.Text = "Details";
            }
            else
            {
                vh.btnRating.Visibility = ViewStates.Visible;
            }
            
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Wires the holder's tap callback to OnRatingClick, which passes the holder-supplied
            // position to RatingItemClick subscribers.
            return new RatingViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_rating, parent, false), OnRatingClick);
        }

        private void OnRatingClick(int position)
        {
            RatingItemClick?.Invoke(this, position);
        }
    }
}
