// Stand-in for the app's server: shared pieces of the backend stand-in's endpoints (JSON, paging,
// date format, the mapping from the store's entities to the app's view models).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using CyvoNor.ViewModel;

namespace Backend
{
    static class Api
    {
        public const int PageSize = 10;
        public const string DateFormat = "M/d/yyyy h:mm:ss tt";
        public const string UnCompleted = "UnCompleted";
        public const string InProgress = "In Progress";
        public const string Completed = "Completed";

        /// <summary>Property names exactly as the C# members, nulls written, '+' and '/' unescaped.</summary>
        public static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            PropertyNamingPolicy = null,
            DictionaryKeyPolicy = null,
            PropertyNameCaseInsensitive = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.Never,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
        };

        public static string LogId(int number)
        {
            return "LOG-" + number.ToString("D4", CultureInfo.InvariantCulture);
        }

        public static string Format(DateTime value)
        {
            return value.ToString(DateFormat, CultureInfo.InvariantCulture);
        }

        public static string Format(DateTime? value)
        {
            return value.HasValue ? Format(value.Value) : null;
        }

        /// <summary>"D Hari H Jam M Menit" between two times.</summary>
        public static string SolvingTime(DateTime from, DateTime to)
        {
            TimeSpan span = to - from;
            if (span < TimeSpan.Zero) span = TimeSpan.Zero;
            return string.Format(CultureInfo.InvariantCulture, "{0} Hari {1} Jam {2} Menit", span.Days, span.Hours, span.Minutes);
        }

        // ---- HTTP helpers -------------------------------------------------------------------

        public static IResult Json(object value)
        {
            return Results.Json(value, Options);
        }

        public static IResult Json(object value, int statusCode)
        {
            return Results.Json(value, Options, null, statusCode);
        }

        public static IResult BadBody()
        {
            return Json("0|Data tidak valid", StatusCodes.Status400BadRequest);
        }

        public static IResult NotFound(string message)
        {
            return Json("0|" + message, StatusCodes.Status404NotFound);
        }

        /// <summary>The request body as T, or default when it is empty or not valid JSON for T.</summary>
        public static async Task<T> Read<T>(HttpContext ctx)
        {
            try
            {
                return await JsonSerializer.DeserializeAsync<T>(ctx.Request.Body, Options);
            }
            catch (JsonException)
            {
                return default(T);
            }
        }

        /// <summary>A query parameter, whatever the case of its name; null when absent.</summary>
        public static string Query(HttpContext ctx, string name)
        {
            var values = ctx.Request.Query[name];
            return values.Count == 0 ? null : values.ToString();
        }

        public static int PageNumber(HttpContext ctx)
        {
            int page;
            if (!int.TryParse(Query(ctx, "page"), NumberStyles.Integer, CultureInfo.InvariantCulture, out page) || page < 1)
            {
                page = 1;
            }
            return page;
        }

        public static List<T> Page<T>(IEnumerable<T> items, int page)
        {
            if (page < 1) page = 1;
            return items.Skip((page - 1) * PageSize).Take(PageSize).ToList();
        }

        public static int PageCount(int count)
        {
            return (count + PageSize - 1) / PageSize;
        }

        public static bool Same(string a, string b)
        {
            return string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Null, empty or "All": no filter.</summary>
        public static bool IsAll(string filter)
        {
            return string.IsNullOrWhiteSpace(filter) || Same(filter, "All");
        }

        // ---- ordering and mapping -----------------------------------------------------------

        public static IEnumerable<Complaint> NewestFirst(IEnumerable<Complaint> complaints)
        {
            return complaints.OrderByDescending(c => c.ComplainDateTime).ThenByDescending(c => c.Seq);
        }

        public static string TypeName(int typeId)
        {
            return typeId == 2 ? "Request" : "Problem";
        }

        static string OrNull(string value)
        {
            return string.IsNullOrEmpty(value) ? null : value;
        }

        static string OrDash(string value)
        {
            return string.IsNullOrEmpty(value) ? "-" : value;
        }

        public static LogVM ToLogVM(Complaint c)
        {
            return new LogVM
            {
                LogComplainID = c.LogComplainID,
                RequestBy_Email = OrDash(c.RequestBy_Email),
                RequestBy_Name = c.RequestBy_Name,
                Subject = c.Subject,
                ProblemDescription = c.ProblemDescription,
                StatusName = c.StatusName,
                ComplainDateTime = Format(c.ComplainDateTime),
                FollowUpDateTime = Format(c.FollowUpDateTime),
                CompletedDateTime = Format(c.CompletedDateTime),
                SolvingTimeText = c.SolvingTimeText,
                StatusApproval = c.StatusApproval,
                JenisApproval = OrNull(c.JenisApproval),
                ProblemCategoryName = c.ProblemCategoryName,
                FollowUpBy_Email = OrDash(c.FollowUpBy_Email),
                FollowUpBy_Name = OrNull(c.FollowUpBy_Name),
                AssignBy_Email = OrNull(c.AssignBy_Email),
                CompletedBy_Name = OrNull(c.CompletedBy_Name),
                KeyWordAT = c.KeyWordAT,
                ActionTaken = c.ActionTaken,
                eksternalname = c.EksternalName,
                ExtLocation = c.ExtLocation,
                Phone = OrDash(c.Phone),
                PauseOrResume = c.PauseOrResume,
            };
        }

        public static RatingVM ToRatingVM(Complaint c)
        {
            return new RatingVM
            {
                LogComplainID = c.LogComplainID,
                RequestBy_Email = OrDash(c.RequestBy_Email),
                RequestBy_Name = c.RequestBy_Name,
                Biro = c.Biro,
                ExtLocation = c.ExtLocation,
                ComplainDateTime = Format(c.ComplainDateTime),
                FollowUpDateTime = Format(c.FollowUpDateTime),
                CompletedDateTime = Format(c.CompletedDateTime),
                SolvingTimeText = c.SolvingTimeText,
                ProblemCategoryName = c.ProblemCategoryName,
                Subject = c.Subject,
                ProblemDescription = c.ProblemDescription,
                FollowUpBy_Name = OrNull(c.FollowUpBy_Name),
                CompletedBy_Name = OrNull(c.CompletedBy_Name),
                eksternalname = c.EksternalName,
                KeyWordAT = c.KeyWordAT,
                ActionTaken = c.ActionTaken,
                RatingID = c.RatingID,
            };
        }

        public static ApprovalVM ToApprovalVM(Complaint c, bool outstanding)
        {
            return new ApprovalVM
            {
                LogComplainID = c.LogComplainID,
                RequestBy_Name = c.RequestBy_Name,
                Biro = c.Biro,
                ExtLocation = c.ExtLocation,
                ComplainDateTime = Format(c.ComplainDateTime),
                FollowUpDateTime = Format(c.FollowUpDateTime ?? c.ComplainDateTime),
                CompletedDateTime = Format(c.CompletedDateTime),
                ProblemCategoryName = c.ProblemCategoryName,
                Subject = c.Subject,
                ProblemDescription = c.ProblemDescription,
                FollowUpBy_Name = OrNull(c.FollowUpBy_Name),
                TipeLog = TypeName(c.TypeId),
                AskedBy = c.AskedBy,
                TargetDate = outstanding ? Format(c.TargetDate) : null,
                ReasonOutstanding = outstanding ? c.ReasonOutstanding : null,
                CreatedBy = outstanding ? c.ApprovalCreatedBy : null,
                CreatedDate = outstanding ? Format(c.ApprovalCreatedDate) : null,
            };
        }

        public static ActionTakenVM ToActionTakenVM(Store s, ActionTakenEntry e)
        {
            Category category = s.FindCategory(e.CategoryId);
            return new ActionTakenVM
            {
                Pk_MsDirectoryAT_ID = e.Id.ToString(CultureInfo.InvariantCulture),
                Keyword = e.Keyword,
                ActionTaken = e.ActionTaken,
                ProblemCategoryName = category?.Name,
                CategoryProblem_ID = e.CategoryId.ToString(CultureInfo.InvariantCulture),
                Fk_TipeDataID = e.TypeId.ToString(CultureInfo.InvariantCulture),
            };
        }

        public static SignUpVM ToSignUpVM(Store s, User u)
        {
            AccessGroup group = s.FindGroup(u.GroupId);
            return new SignUpVM
            {
                employee_id = u.EmployeeId,
                employee_name = u.EmployeeName,
                phone = u.Phone,
                extension = u.Extension,
                biro = u.Biro,
                email = u.Email,
                password = null,
                group_id = u.GroupId,
                group_name = group?.GroupName,
                exception_Message = null,
                is_newpassword = u.IsNewPassword,
                imei = null,
                FcmToken = null,
            };
        }

        public static SignUpVM ToSignUpVM(Registration r)
        {
            return new SignUpVM
            {
                employee_id = r.EmployeeId,
                employee_name = r.EmployeeName,
                phone = r.Phone,
                extension = r.Extension,
                biro = r.Biro,
                email = r.Email,
                group_id = null,
                group_name = null,
                is_newpassword = false,
            };
        }

        public static SignUpVM Refusal(string message)
        {
            return new SignUpVM { exception_Message = message };
        }
    }
}
