// Stand-in for the app's server: complaints and everything done to them
// (/api/Complain, /api/Log, /api/Summary, /api/SLABase, /api/Approval, /api/Rating).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using CyvoNor;
using CyvoNor.ViewModel;

namespace Backend
{
    static class LogEndpoints
    {
        /// <summary>What the app sends for an empty "Request By" keyword once it encrypts it.</summary>
        static readonly string EncryptedEmpty = Seed.Enc("");

        public static void Map(WebApplication app)
        {
            // ---- new complaints -------------------------------------------------------------
            app.MapPost("/api/Complain/PostComplain", (Func<HttpContext, Task<IResult>>)(ctx => PostComplain(ctx, 1)));
            app.MapPost("/api/Complain/PostComplainChange", (Func<HttpContext, Task<IResult>>)(ctx => PostComplain(ctx, 2)));

            // ---- lists ----------------------------------------------------------------------
            app.MapGet("/api/Log/GetLogComplain", (HttpContext ctx) =>
            {
                int page = Api.PageNumber(ctx);
                return Api.Json(Store.Use(s => Api.Page(Api.NewestFirst(s.Complaints), page).Select(Api.ToLogVM).ToList()));
            });

            app.MapGet("/api/Log/GetOperatorMaxLogPage", (HttpContext ctx) =>
                Api.Json(Store.Use(s => Api.PageCount(s.Complaints.Count))));

            app.MapPost("/api/Log/GetReporterLogComplain", async (HttpContext ctx) =>
            {
                int page = Api.PageNumber(ctx);
                var vm = await Api.Read<GetLogDataVM>(ctx);
                if (vm == null) return Api.BadBody();
                return Api.Json(Store.Use(s => Api.Page(Api.NewestFirst(ByReporter(s, vm.email)), page).Select(Api.ToLogVM).ToList()));
            });

            app.MapPost("/api/Log/GetUserMaxLogPage", async (HttpContext ctx) =>
            {
                var vm = await Api.Read<GetLogDataVM>(ctx);
                if (vm == null) return Api.BadBody();
                return Api.Json(Store.Use(s => Api.PageCount(ByReporter(s, vm.email).Count())));
            });

            app.MapGet("/api/Log/GetLogComplainByStatus", (HttpContext ctx) =>
            {
                string status = Api.Query(ctx, "status");
                return Api.Json(Store.Use(s => Api.NewestFirst(WithStatus(s.Complaints, status)).Select(Api.ToLogVM).ToList()));
            });

            app.MapPost("/api/Log/GetUserLogComplainByStatus", async (HttpContext ctx) =>
            {
                var vm = await Api.Read<GetLogDataVM>(ctx);
                if (vm == null) return Api.BadBody();
                return Api.Json(Store.Use(s => Api.NewestFirst(WithStatus(ByReporter(s, vm.email), vm.status)).Select(Api.ToLogVM).ToList()));
            });

            app.MapPost("/api/Log/SearchLogComplain", async (HttpContext ctx) =>
            {
                int page = Api.PageNumber(ctx);
                var vm = await Api.Read<SearchConditionVM>(ctx);
                if (vm == null) return Api.BadBody();
                return Api.Json(Store.Use(s => Api.Page(Api.NewestFirst(Search(s, vm)), page).Select(Api.ToLogVM).ToList()));
            });

            app.MapPost("/api/Log/GetSearchMaxLogPage", async (HttpContext ctx) =>
            {
                var vm = await Api.Read<SearchConditionVM>(ctx);
                if (vm == null) return Api.BadBody();
                return Api.Json(Store.Use(s => Api.PageCount(Search(s, vm).Count())));
            });

            app.MapGet("/api/Log/GetLogComplainDetail", (HttpContext ctx) =>
            {
                string id = Api.Query(ctx, "LogComplainID");
                LogVM vm = Store.Use(s =>
                {
                    Complaint c = s.FindComplaint(id);
                    return c == null ? null : Api.ToLogVM(c);
                });
                return vm == null ? Api.NotFound("Log tidak ditemukan") : Api.Json(vm);
            });

            // ---- follow-up, completion, deletion --------------------------------------------
            app.MapPost("/api/Log/PutFollowUp", async (HttpContext ctx) =>
            {
                var vm = await Api.Read<LogVM>(ctx);
                if (vm == null) return Api.BadBody();
                return Api.Json(Store.Use(s =>
                {
                    Complaint c = s.FindComplaint(vm.LogComplainID);
                    if (c == null) return "0|Log tidak ditemukan";
                    if (c.StatusName != Api.UnCompleted) return "0|Log sudah di-follow up";
                    if (string.IsNullOrEmpty(vm.FollowUpBy_Email) || vm.FollowUpBy_Email == "-") return "0|Follow up by tidak boleh kosong";
                    c.StatusName = Api.InProgress;
                    c.FollowUpDateTime = Now();
                    c.FollowUpBy_Email = vm.FollowUpBy_Email;
                    c.FollowUpBy_Name = string.IsNullOrEmpty(vm.FollowUpBy_Name) ? s.FindUser(vm.FollowUpBy_Email)?.EmployeeName : vm.FollowUpBy_Name;
                    c.AssignBy_Email = string.IsNullOrEmpty(vm.AssignBy_Email) || vm.AssignBy_Email == "-" ? vm.FollowUpBy_Email : vm.AssignBy_Email;
                    c.PauseOrResume = "RESUME_SLA";
                    return "1";
                }));
            });

            app.MapPost("/api/Log/PutCompleteFollowUp", async (HttpContext ctx) =>
            {
                var vm = await Api.Read<LogVM>(ctx);
                if (vm == null) return Api.BadBody();
                return Api.Json(Store.Use(s =>
                {
                    Complaint c = s.FindComplaint(vm.LogComplainID);
                    if (c == null) return "0|Log tidak ditemukan";
                    if (c.StatusName != Api.InProgress) return "0|Log tidak dalam status In Progress";
                    if (!string.IsNullOrEmpty(c.JenisApproval)) return "0|Log masih menunggu approval " + c.JenisApproval;
                    if (string.IsNullOrWhiteSpace(vm.ActionTaken)) return "0|Action taken tidak boleh kosong";
                    DateTime now = Now();
                    c.StatusName = Api.Completed;
                    c.CompletedDateTime = now;
                    c.KeyWordAT = vm.KeyWordAT;
                    c.ActionTaken = vm.ActionTaken;
                    c.CompletedBy_Name = string.IsNullOrEmpty(vm.CompletedBy_Name) ? c.FollowUpBy_Name : vm.CompletedBy_Name;
                    c.PauseOrResume = null;
                    c.SolvingTimeText = Api.SolvingTime(c.FollowUpDateTime ?? c.ComplainDateTime, now);
                    return "1";
                }));
            });

            app.MapGet("/api/Log/DeleteLogComplain", (HttpContext ctx) =>
            {
                string id = Api.Query(ctx, "logComplainId");
                return Api.Json(Store.Use(s =>
                {
                    Complaint c = s.FindComplaint(id);
                    if (c == null) return "0|Log tidak ditemukan";
                    if (c.StatusName != Api.UnCompleted) return "0|Hanya log UnCompleted yang bisa dihapus";
                    s.Complaints.Remove(c);
                    return "1";
                }));
            });

            // ---- summary and SLA ------------------------------------------------------------
            app.MapGet("/api/Summary/GetLogSummary", (HttpContext ctx) =>
                Api.Json(Store.Use(s => new LogSummaryVM
                {
                    ProbUnCompletedCount = Count(s, 1, Api.UnCompleted),
                    ProbInProgressCount = Count(s, 1, Api.InProgress),
                    ProbCompletedCount = Count(s, 1, Api.Completed),
                    ReqUnCompletedCount = Count(s, 2, Api.UnCompleted),
                    ReqInProgressCount = Count(s, 2, Api.InProgress),
                    ReqCompletedCount = Count(s, 2, Api.Completed),
                })));

            app.MapGet("/api/SLABase/PauseSLA", (HttpContext ctx) => Sla(ctx, "PAUSE_SLA"));
            app.MapGet("/api/SLABase/ResumeSLA", (HttpContext ctx) => Sla(ctx, "RESUME_SLA"));

            // ---- approvals ------------------------------------------------------------------
            app.MapGet("/api/Approval/GetApprovalOutstandingDetail", (HttpContext ctx) => ApprovalDetail(ctx, "Outstanding"));
            app.MapGet("/api/Approval/GetApprovalToEksternalDetail", (HttpContext ctx) => ApprovalDetail(ctx, "Eksternal"));
            app.MapPost("/api/Approval/PutApprovalOutstanding", (Func<HttpContext, Task<IResult>>)(ctx => PutApproval(ctx, "Outstanding")));
            app.MapPost("/api/Approval/PutApprovalEksternal", (Func<HttpContext, Task<IResult>>)(ctx => PutApproval(ctx, "Eksternal")));

            // ---- ratings --------------------------------------------------------------------
            app.MapGet("/api/Rating/GetLogRating", (HttpContext ctx) =>
            {
                int page = Api.PageNumber(ctx);
                return Api.Json(Store.Use(s => Api.Page(Api.NewestFirst(Unrated(s.Complaints)), page).Select(Api.ToRatingVM).ToList()));
            });

            app.MapPost("/api/Rating/GetUserLogRating", async (HttpContext ctx) =>
            {
                int page = Api.PageNumber(ctx);
                var vm = await Api.Read<SignUpVM>(ctx);
                if (vm == null) return Api.BadBody();
                return Api.Json(Store.Use(s => Api.Page(Api.NewestFirst(Unrated(ByReporter(s, vm.email))), page).Select(Api.ToRatingVM).ToList()));
            });

            app.MapGet("/api/Rating/IsRated", (HttpContext ctx) =>
            {
                string id = Api.Query(ctx, "LogComplainID");
                return Api.Json(Store.Use(s =>
                {
                    Complaint c = s.FindComplaint(id);
                    if (c == null) return "0|Log tidak ditemukan";
                    return c.IsRated ? "1|Sudah dirating" : "0|Belum dirating";
                }));
            });

            app.MapGet("/api/Rating/GetRatingDetail", (HttpContext ctx) =>
            {
                string id = Api.Query(ctx, "LogComplainID");
                RatingVM vm = Store.Use(s =>
                {
                    Complaint c = s.FindComplaint(id);
                    return c == null ? null : Api.ToRatingVM(c);
                });
                return vm == null ? Api.NotFound("Log tidak ditemukan") : Api.Json(vm);
            });

            app.MapPost("/api/Rating/PutRating", async (HttpContext ctx) =>
            {
                var vm = await Api.Read<PutRatingVM>(ctx);
                if (vm == null) return Api.BadBody();
                return Api.Json(Store.Use(s =>
                {
                    Complaint c = s.FindComplaint(vm.LogComplainID);
                    if (c == null) return "0|Log tidak ditemukan";
                    if (c.StatusName != Api.Completed) return "0|Log belum selesai";
                    if (c.IsRated) return "0|Log sudah dirating";
                    if (vm.RatingID < 1 || vm.RatingID > 5) return "0|Rating harus antara 1 - 5";
                    c.RatingID = vm.RatingID;
                    c.RatingBy = vm.RatingBy;
                    c.RatingNote = vm.RatingNote;
                    c.CloseNote = vm.CloseNote;
                    c.RatingDate = Now();
                    return "1";
                }));
            });
        }

        static DateTime Now()
        {
            DateTime now = DateTime.Now;
            return new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, now.Kind);
        }

        static async Task<IResult> PostComplain(HttpContext ctx, int endpointType)
        {
            var p = await Api.Read<PostInputProblem>(ctx);
            if (p == null) return Api.BadBody();
            return Api.Json(Store.Use(s =>
            {
                if (string.IsNullOrEmpty(p.RequestBy_Email)) return "0|Pelapor tidak boleh kosong";
                if (string.IsNullOrWhiteSpace(p.Subject)) return "0|Subject tidak boleh kosong";
                if (string.IsNullOrWhiteSpace(p.ProblemDescription)) return "0|Description tidak boleh kosong";

                int type = p.Fk_TipeDataID == "1" ? 1 : p.Fk_TipeDataID == "2" ? 2 : endpointType;
                User by = s.FindUser(p.RequestBy_Email);
                Category category = s.FindCategory(p.ProblemCategoryName);
                DateTime now = Now();
                int number = s.NextLogNumber++;
                s.Complaints.Add(new Complaint
                {
                    Seq = number,
                    LogComplainID = Api.LogId(number),
                    TypeId = type,
                    RequestViaId = p.Fk_RequestViaID,
                    RequestBy_Email = p.RequestBy_Email,
                    RequestBy_Name = string.IsNullOrEmpty(p.RequestBy_Name) ? by?.EmployeeName : p.RequestBy_Name,
                    Subject = p.Subject,
                    ProblemDescription = p.ProblemDescription,
                    StatusName = Api.UnCompleted,
                    ProblemCategoryName = category != null ? category.Name : (string.IsNullOrWhiteSpace(p.ProblemCategoryName) ? null : p.ProblemCategoryName),
                    ComplainDateTime = now,
                    Phone = string.IsNullOrEmpty(by?.Phone) ? "-" : by.Phone,
                    ExtLocation = by?.Extension,
                    Biro = by?.Biro,
                    CreatedBy = string.IsNullOrEmpty(p.CreatedBy) ? p.RequestBy_Email : p.CreatedBy,
                    CreatedDate = now,
                    FcmToken = p.FcmToken,
                    SolvingTimeText = "-",
                });
                return "1";
            }));
        }

        static IEnumerable<Complaint> ByReporter(Store s, string encryptedEmail)
        {
            if (string.IsNullOrEmpty(encryptedEmail)) return Enumerable.Empty<Complaint>();
            return s.Complaints.Where(c => c.RequestBy_Email == encryptedEmail);
        }

        static IEnumerable<Complaint> WithStatus(IEnumerable<Complaint> complaints, string status)
        {
            if (Api.IsAll(status)) return complaints;
            return complaints.Where(c => Api.Same(c.StatusName, status));
        }

        static IEnumerable<Complaint> Unrated(IEnumerable<Complaint> complaints)
        {
            return complaints.Where(c => c.StatusName == Api.Completed && !c.IsRated);
        }

        static int Count(Store s, int type, string status)
        {
            return s.Complaints.Count(c => c.TypeId == type && c.StatusName == status);
        }

        /// <summary>
        /// SearchBy "Subject": Subject contains Keyword (empty: all). "Request By": RequestBy_Email or
        /// RequestBy_Name equals Keyword (empty, or the encryption of "", : all). Status and Kategori:
        /// null or "All" match all. JenisLog "1"/"2" is the type, anything else all.
        /// </summary>
        static IEnumerable<Complaint> Search(Store s, SearchConditionVM vm)
        {
            IEnumerable<Complaint> q = s.Complaints;
            string keyword = vm.Keyword ?? "";

            if (Api.Same(vm.SearchBy, "Request By"))
            {
                if (keyword.Trim().Length > 0 && keyword != EncryptedEmpty)
                {
                    q = q.Where(c => c.RequestBy_Email == keyword || c.RequestBy_Name == keyword);
                }
            }
            else if (keyword.Trim().Length > 0)
            {
                string k = keyword.Trim();
                q = q.Where(c => c.Subject != null && c.Subject.IndexOf(k, StringComparison.OrdinalIgnoreCase) >= 0);
            }

            q = WithStatus(q, vm.Status);

            if (!Api.IsAll(vm.Kategori))
            {
                q = q.Where(c => Api.Same(c.ProblemCategoryName, vm.Kategori));
            }

            string jenis = vm.JenisLog?.Trim();
            if (jenis == "1") q = q.Where(c => c.TypeId == 1);
            else if (jenis == "2") q = q.Where(c => c.TypeId == 2);

            return q.ToList();
        }

        static IResult Sla(HttpContext ctx, string state)
        {
            string id = Api.Query(ctx, "LogComplainID");
            bool pause = state == "PAUSE_SLA";
            return Api.Json(Store.Use(s =>
            {
                Complaint c = s.FindComplaint(id);
                if (c == null) return "Log tidak ditemukan";
                if (c.StatusName != Api.InProgress) return "Log tidak dalam status In Progress";
                if (c.PauseOrResume == state) return pause ? "SLA sudah di-pause" : "SLA sudah berjalan";
                c.PauseOrResume = state;
                return pause ? "SLA berhasil di-pause" : "SLA berhasil di-resume";
            }));
        }

        static IResult ApprovalDetail(HttpContext ctx, string kind)
        {
            string id = Api.Query(ctx, "LogComplainId");
            string refusal = null;
            ApprovalVM vm = Store.Use(s =>
            {
                Complaint c = s.FindComplaint(id);
                if (c == null) { refusal = "Log tidak ditemukan"; return null; }
                if (c.ApprovalKind != kind) { refusal = "Tidak ada approval " + kind + " untuk log ini"; return null; }
                return Api.ToApprovalVM(c, kind == "Outstanding");
            });
            return vm == null ? Api.NotFound(refusal) : Api.Json(vm);
        }

        static async Task<IResult> PutApproval(HttpContext ctx, string kind)
        {
            var vm = await Api.Read<PutApprovalVM>(ctx);
            if (vm == null) return Api.BadBody();
            return Api.Json(Store.Use(s =>
            {
                Complaint c = s.FindComplaint(vm.LogComplainID);
                if (c == null) return "0|Log tidak ditemukan";
                if (c.JenisApproval != kind) return "0|Tidak ada approval " + kind + " yang menunggu";
                c.StatusApproval = vm.Approved ? "Approved" : "Rejected";
                c.ApprovedBy = vm.approvedby;
                c.ApprovedDate = vm.approveddate ?? Now();
                c.NoteApproval = vm.noteapproval;
                c.JenisApproval = null;
                return "1";
            }));
        }
    }
}
