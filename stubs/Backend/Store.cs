// Stand-in for the app's server: the in-memory store the backend stand-in answers from.
// Every endpoint reads and changes these lists under Store.Gate; Reset() rebuilds them from Seed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Backend
{
    /// <summary>
    /// The backend's data. People's e-mails and names are held encrypted with the app's
    /// CryptorHelper (key CryptorHelper.key, hashing on), passwords as the lower-case MD5 hex the
    /// app sends. Tests may read the lists directly.
    /// </summary>
    public class Store
    {
        /// <summary>The lock every request takes while it reads or changes the store.</summary>
        public static readonly object Gate = new object();

        static Store current = Seed.Build();

        /// <summary>The store the running backend answers from.</summary>
        public static Store Current
        {
            get { lock (Gate) { return current; } }
        }

        /// <summary>Throws the store away and starts again from the seed data.</summary>
        public static void Reset()
        {
            lock (Gate)
            {
                current = Seed.Build();
            }
        }

        /// <summary>Runs one request's work on the current store under the lock.</summary>
        public static T Use<T>(Func<Store, T> work)
        {
            lock (Gate)
            {
                return work(current);
            }
        }

        public List<Category> Categories { get; } = new List<Category>();
        public List<AccessGroup> Groups { get; } = new List<AccessGroup>();
        public List<User> Users { get; } = new List<User>();
        public List<Registration> Registrations { get; } = new List<Registration>();
        public List<Complaint> Complaints { get; } = new List<Complaint>();
        public List<ActionTakenEntry> ActionTakens { get; } = new List<ActionTakenEntry>();
        public List<Holiday> Holidays { get; } = new List<Holiday>();
        public List<Slide> Slides { get; } = new List<Slide>();

        /// <summary>The code of the current slide set (GetLatestImageCode answers it).</summary>
        public int ImageCode { get; set; }

        /// <summary>The number the next new complaint takes (LOG-0017 after the seed).</summary>
        public int NextLogNumber { get; set; }

        /// <summary>The id the next action-taken entry would take.</summary>
        public int NextActionTakenId { get; set; }

        public Complaint FindComplaint(string logComplainId)
        {
            if (string.IsNullOrEmpty(logComplainId)) return null;
            return Complaints.FirstOrDefault(c => string.Equals(c.LogComplainID, logComplainId.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The approved user with that encrypted e-mail, or null.</summary>
        public User FindUser(string encryptedEmail)
        {
            if (string.IsNullOrEmpty(encryptedEmail)) return null;
            return Users.FirstOrDefault(u => u.Email == encryptedEmail);
        }

        public Registration FindRegistration(string encryptedEmail)
        {
            if (string.IsNullOrEmpty(encryptedEmail)) return null;
            return Registrations.FirstOrDefault(r => r.Email == encryptedEmail);
        }

        public AccessGroup FindGroup(string groupId)
        {
            return Groups.FirstOrDefault(g => g.GroupId == groupId);
        }

        public Category FindCategory(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            return Categories.FirstOrDefault(c => string.Equals(c.Name, name.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        public Category FindCategory(int id)
        {
            return Categories.FirstOrDefault(c => c.Id == id);
        }
    }

    /// <summary>A problem or request category. Ids 1-5 are problems (TypeId 1), 6 and up requests (TypeId 2).</summary>
    public class Category
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int TypeId { get; set; }
    }

    /// <summary>An access group; its id is the app's access key.</summary>
    public class AccessGroup
    {
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public string Description { get; set; }
    }

    /// <summary>An approved account (one that can log in).</summary>
    public class User
    {
        public string EmployeeId { get; set; }
        /// <summary>Encrypted e-mail.</summary>
        public string Email { get; set; }
        /// <summary>Encrypted name.</summary>
        public string EmployeeName { get; set; }
        /// <summary>Lower-case MD5 hex of the password.</summary>
        public string PasswordHash { get; set; }
        public string GroupId { get; set; }
        public string Phone { get; set; }
        public string Extension { get; set; }
        public string Biro { get; set; }
        public bool IsNewPassword { get; set; }
        public string FcmToken { get; set; }
        public DateTime? LastLoginDate { get; set; }
        public DateTime? LastAccessDate { get; set; }
    }

    /// <summary>A sign-up waiting for approval: it cannot log in until ApproveRegister moves it to Users.</summary>
    public class Registration
    {
        public string EmployeeId { get; set; }
        /// <summary>Encrypted e-mail.</summary>
        public string Email { get; set; }
        /// <summary>Encrypted name.</summary>
        public string EmployeeName { get; set; }
        public string PasswordHash { get; set; }
        public string Phone { get; set; }
        public string Extension { get; set; }
        public string Biro { get; set; }
        public DateTime RegisteredDate { get; set; }
        public string Status { get; set; }
    }

    /// <summary>One complaint: a problem (TypeId 1) or a request (TypeId 2).</summary>
    public class Complaint
    {
        /// <summary>Creation order; breaks ties in "newest first".</summary>
        public int Seq { get; set; }
        public string LogComplainID { get; set; }
        /// <summary>1 problem, 2 request.</summary>
        public int TypeId { get; set; }
        public int RequestViaId { get; set; }
        /// <summary>Encrypted e-mail of the reporter.</summary>
        public string RequestBy_Email { get; set; }
        /// <summary>Encrypted name of the reporter.</summary>
        public string RequestBy_Name { get; set; }
        public string Subject { get; set; }
        public string ProblemDescription { get; set; }
        /// <summary>"UnCompleted", "In Progress" or "Completed".</summary>
        public string StatusName { get; set; }
        public string ProblemCategoryName { get; set; }
        public DateTime ComplainDateTime { get; set; }
        public DateTime? FollowUpDateTime { get; set; }
        public DateTime? CompletedDateTime { get; set; }
        /// <summary>Encrypted; null until followed up.</summary>
        public string FollowUpBy_Email { get; set; }
        /// <summary>Encrypted; null until followed up.</summary>
        public string FollowUpBy_Name { get; set; }
        /// <summary>Encrypted; null until followed up.</summary>
        public string AssignBy_Email { get; set; }
        /// <summary>Encrypted; null until completed.</summary>
        public string CompletedBy_Name { get; set; }
        public string KeyWordAT { get; set; }
        public string ActionTaken { get; set; }
        public string SolvingTimeText { get; set; }
        /// <summary>The reporter's phone, or "-".</summary>
        public string Phone { get; set; }
        public string ExtLocation { get; set; }
        public string Biro { get; set; }
        /// <summary>"RESUME_SLA" or "PAUSE_SLA" while In Progress, else null.</summary>
        public string PauseOrResume { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string FcmToken { get; set; }

        /// <summary>"Outstanding" or "Eksternal" while an approval waits, else null.</summary>
        public string JenisApproval { get; set; }
        /// <summary>"Waiting Approval", "Approved", "Rejected", or null when no approval was ever asked.</summary>
        public string StatusApproval { get; set; }
        /// <summary>The kind of approval last asked ("Outstanding"/"Eksternal"); kept after the decision.</summary>
        public string ApprovalKind { get; set; }
        /// <summary>Encrypted name of whoever asked for the approval.</summary>
        public string AskedBy { get; set; }
        /// <summary>The external party (Eksternal approvals), plain text.</summary>
        public string EksternalName { get; set; }
        public DateTime? TargetDate { get; set; }
        public string ReasonOutstanding { get; set; }
        /// <summary>Encrypted e-mail of whoever created the outstanding request.</summary>
        public string ApprovalCreatedBy { get; set; }
        public DateTime? ApprovalCreatedDate { get; set; }
        /// <summary>The approver as the app sends it (PutApprovalVM.approvedby).</summary>
        public string ApprovedBy { get; set; }
        public DateTime? ApprovedDate { get; set; }
        public string NoteApproval { get; set; }

        /// <summary>1-5 once rated, else null.</summary>
        public int? RatingID { get; set; }
        public string RatingBy { get; set; }
        public string RatingNote { get; set; }
        public string CloseNote { get; set; }
        public DateTime? RatingDate { get; set; }

        public bool IsRated { get { return RatingID.HasValue; } }
    }

    /// <summary>One entry of the problem and action-taken directory.</summary>
    public class ActionTakenEntry
    {
        public int Id { get; set; }
        public string Keyword { get; set; }
        public string ActionTaken { get; set; }
        public int CategoryId { get; set; }
        /// <summary>1 problem, 2 request.</summary>
        public int TypeId { get; set; }
    }

    /// <summary>A holiday: no input on that day (GetCanInput).</summary>
    public class Holiday
    {
        public DateTime Date { get; set; }
        public string Description { get; set; }
    }

    /// <summary>One home slider image (PNG bytes).</summary>
    public class Slide
    {
        public int Id { get; set; }
        public byte[] Png { get; set; }
    }
}
