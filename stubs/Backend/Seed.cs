// Stand-in for the app's server: the seed data the backend stand-in starts from (Store.Reset).
//
// Log-ins (plain e-mail / password / access group / name):
//   reporter@cyvonor.example  / rep123  / GRP-OI5ded59d983e20ad4 (Reporter)      / Rina Reporter
//   operator1@cyvonor.example / opr111  / GRP-LCsoc01 (SOC 1)                    / Oscar Operator
//   operator2@cyvonor.example / opr222  / GRP-LCsoc02 (SOC 2)                    / Olivia Operator
//   newuser@cyvonor.example   / new123  / GRP-A11e70e7cfc09d92a (Reporter Biro)  / Nina Newuser   (must change password)
//   pending@cyvonor.example   / pend123 / (none: registration waiting approval) / Paul Pending   (log-in refused)
//
// Complaints LOG-0001 .. LOG-0016 (higher number = newer; lists are newest first):
//   no. reporter  type     status       notes
//   01  Rina      problem  Completed    rated 5
//   02  Rina      request  Completed    not rated, phone "-"
//   03  Nina      problem  Completed    not rated, phone "-"
//   04  Rina      problem  Completed    not rated
//   05  Rina      request  Completed    rated 4
//   06  Nina      request  Completed    rated 3
//   07  Rina      problem  In Progress  RESUME_SLA, Outstanding approval waiting
//   08  Rina      request  In Progress  PAUSE_SLA, Eksternal approval waiting
//   09  Rina      problem  In Progress  PAUSE_SLA, phone "-"
//   10  Nina      request  In Progress  RESUME_SLA
//   11  Rina      request  In Progress  RESUME_SLA
//   12  Rina      problem  UnCompleted
//   13  Nina      problem  UnCompleted  phone "-"
//   14  Rina      request  UnCompleted  phone "-"
//   15  Rina      problem  UnCompleted
//   16  Rina      request  UnCompleted
// Action-taken directory: 12 entries (ids 1-12; 1-8 problems, 9-12 requests).
// Holidays: today+10 and today+20 days. Slides: two blank PNGs, image code 1.
using System;
using System.Security.Cryptography;
using CyvoNor.Helpers;

namespace Backend
{
    static class Seed
    {
        public static string Enc(string text)
        {
            return CryptorHelper.Encrypt(text, CryptorHelper.key, true);
        }

        public static string Md5(string text)
        {
            using (var md5 = MD5.Create())
            {
                return CryptorHelper.GetMd5Hash(md5, text);
            }
        }

        public static Store Build()
        {
            var s = new Store();
            DateTime today = DateTime.Today;

            s.Groups.Add(new AccessGroup { GroupId = "GRP-OI5ded59d983e20ad4", GroupName = "Reporter", Description = "Pelapor" });
            s.Groups.Add(new AccessGroup { GroupId = "GRP-A11e70e7cfc09d92a", GroupName = "Reporter Biro", Description = "Pelapor biro" });
            s.Groups.Add(new AccessGroup { GroupId = "GRP-LCsoc01", GroupName = "SOC 1", Description = "Operator SOC 1" });
            s.Groups.Add(new AccessGroup { GroupId = "GRP-LCsoc02", GroupName = "SOC 2", Description = "Operator SOC 2" });

            string[] problems = { "Hardware", "Software", "Network", "Email", "Printer" };
            string[] requests = { "Access", "New Device", "Installation" };
            int id = 1;
            foreach (var name in problems) s.Categories.Add(new Category { Id = id++, Name = name, TypeId = 1 });
            foreach (var name in requests) s.Categories.Add(new Category { Id = id++, Name = name, TypeId = 2 });

            var rina = new User
            {
                EmployeeId = "EMP-001", Email = Enc("reporter@cyvonor.example"), EmployeeName = Enc("Rina Reporter"),
                PasswordHash = Md5("rep123"), GroupId = "GRP-OI5ded59d983e20ad4",
                Phone = "0811000001", Extension = "101", Biro = "Keuangan",
            };
            var oscar = new User
            {
                EmployeeId = "EMP-002", Email = Enc("operator1@cyvonor.example"), EmployeeName = Enc("Oscar Operator"),
                PasswordHash = Md5("opr111"), GroupId = "GRP-LCsoc01",
                Phone = "0811000002", Extension = "201", Biro = "Teknologi Informasi",
            };
            var olivia = new User
            {
                EmployeeId = "EMP-003", Email = Enc("operator2@cyvonor.example"), EmployeeName = Enc("Olivia Operator"),
                PasswordHash = Md5("opr222"), GroupId = "GRP-LCsoc02",
                Phone = "0811000003", Extension = "202", Biro = "Teknologi Informasi",
            };
            var nina = new User
            {
                EmployeeId = "EMP-004", Email = Enc("newuser@cyvonor.example"), EmployeeName = Enc("Nina Newuser"),
                PasswordHash = Md5("new123"), GroupId = "GRP-A11e70e7cfc09d92a",
                Phone = "0811000004", Extension = "104", Biro = "Umum", IsNewPassword = true,
            };
            s.Users.Add(rina);
            s.Users.Add(oscar);
            s.Users.Add(olivia);
            s.Users.Add(nina);

            s.Registrations.Add(new Registration
            {
                EmployeeId = "EMP-005", Email = Enc("pending@cyvonor.example"), EmployeeName = Enc("Paul Pending"),
                PasswordHash = Md5("pend123"), Phone = "0811000005", Extension = "105", Biro = "Umum",
                RegisteredDate = today.AddDays(-1).AddHours(9), Status = "Waiting Approval",
            });

            // Complaint n was filed (17 - n) days ago, in the morning; newer numbers are newer.
            Complaint Add(int n, User by, int type, string category, string subject, string description, bool phone)
            {
                DateTime at = today.AddDays(-(17 - n)).AddHours(8).AddMinutes(5 * n).AddSeconds(n);
                var c = new Complaint
                {
                    Seq = n,
                    LogComplainID = Api.LogId(n),
                    TypeId = type,
                    RequestViaId = 4,
                    RequestBy_Email = by.Email,
                    RequestBy_Name = by.EmployeeName,
                    Subject = subject,
                    ProblemDescription = description,
                    StatusName = "UnCompleted",
                    ProblemCategoryName = category,
                    ComplainDateTime = at,
                    Phone = phone ? by.Phone : "-",
                    ExtLocation = by.Extension,
                    Biro = by.Biro,
                    CreatedBy = by.Email,
                    CreatedDate = at,
                    SolvingTimeText = "-",
                };
                s.Complaints.Add(c);
                return c;
            }

            void FollowUp(Complaint c, User op, User assignedBy, string sla)
            {
                c.StatusName = "In Progress";
                c.FollowUpDateTime = c.ComplainDateTime.AddHours(1).AddMinutes(10);
                c.FollowUpBy_Email = op.Email;
                c.FollowUpBy_Name = op.EmployeeName;
                c.AssignBy_Email = assignedBy.Email;
                c.PauseOrResume = sla;
            }

            void Complete(Complaint c, User op, string keyword, string action, int? rating)
            {
                FollowUp(c, op, op, "RESUME_SLA");
                c.StatusName = "Completed";
                c.PauseOrResume = null;
                c.CompletedDateTime = c.FollowUpDateTime.Value.AddHours(3).AddMinutes(25);
                c.CompletedBy_Name = op.EmployeeName;
                c.KeyWordAT = keyword;
                c.ActionTaken = action;
                c.SolvingTimeText = Api.SolvingTime(c.FollowUpDateTime.Value, c.CompletedDateTime.Value);
                if (rating.HasValue)
                {
                    c.RatingID = rating;
                    c.RatingBy = c.RequestBy_Email;
                    c.RatingNote = "Terima kasih, sudah beres";
                    c.CloseNote = "Selesai";
                    c.RatingDate = c.CompletedDateTime.Value.AddHours(1);
                }
            }

            Complete(Add(1, rina, 1, "Hardware", "Monitor tidak menyala", "Monitor di meja saya tidak menyala sejak pagi.", true),
                oscar, "Monitor mati", "Kabel power monitor diganti", 5);
            Complete(Add(2, rina, 2, "Access", "Akses folder bersama", "Mohon akses ke folder bersama bagian keuangan.", false),
                olivia, "Akses folder", "Hak akses folder diberikan", null);
            Complete(Add(3, nina, 1, "Printer", "Printer macet", "Kertas tersangkut di printer lantai 2.", false),
                oscar, "Printer macet", "Kertas yang tersangkut dikeluarkan, roller dibersihkan", null);
            Complete(Add(4, rina, 1, "Email", "Email tidak terkirim", "Email keluar tertahan di outbox.", true),
                olivia, "Email tertahan", "Kotak surat dikosongkan, Outlook dibuka ulang", null);
            Complete(Add(5, rina, 2, "New Device", "Laptop baru", "Permintaan laptop untuk staf baru.", true),
                oscar, "Laptop baru", "Laptop disiapkan dan diserahkan", 4);
            Complete(Add(6, nina, 2, "Access", "Akses VPN", "Mohon akses VPN untuk kerja dari rumah.", true),
                olivia, "Akses VPN", "Akun VPN dibuat", 3);

            var c7 = Add(7, rina, 1, "Software", "Aplikasi keuangan lambat", "Aplikasi keuangan sangat lambat saat membuka laporan.", true);
            FollowUp(c7, oscar, olivia, "RESUME_SLA");
            c7.JenisApproval = "Outstanding";
            c7.ApprovalKind = "Outstanding";
            c7.StatusApproval = "Waiting Approval";
            c7.AskedBy = oscar.EmployeeName;
            c7.TargetDate = today.AddDays(7).AddHours(17);
            c7.ReasonOutstanding = "Menunggu penambahan memori server";
            c7.ApprovalCreatedBy = oscar.Email;
            c7.ApprovalCreatedDate = c7.FollowUpDateTime.Value.AddHours(2);

            var c8 = Add(8, rina, 2, "New Device", "Pengadaan toner", "Toner printer ruang keuangan habis, mohon pengadaan.", true);
            FollowUp(c8, olivia, olivia, "PAUSE_SLA");
            c8.JenisApproval = "Eksternal";
            c8.ApprovalKind = "Eksternal";
            c8.StatusApproval = "Waiting Approval";
            c8.AskedBy = olivia.EmployeeName;
            c8.EksternalName = "PT Vendor Printer";

            FollowUp(Add(9, rina, 1, "Network", "Jaringan putus-putus", "Koneksi kabel di ruang rapat sering putus.", false),
                oscar, oscar, "PAUSE_SLA");
            FollowUp(Add(10, nina, 2, "Access", "Akun aplikasi baru", "Mohon dibuatkan akun aplikasi kepegawaian.", true),
                olivia, oscar, "RESUME_SLA");
            FollowUp(Add(11, rina, 2, "Installation", "Instalasi software statistik", "Mohon dipasang software statistik di PC saya.", true),
                oscar, olivia, "RESUME_SLA");

            Add(12, rina, 1, "Hardware", "Keyboard rusak", "Beberapa tombol keyboard tidak berfungsi.", true);
            Add(13, nina, 1, "Network", "Wifi tidak terhubung", "Laptop tidak bisa terhubung ke wifi kantor.", false);
            Add(14, rina, 2, "Access", "Akses email grup", "Mohon ditambahkan ke email grup keuangan.", false);
            Add(15, rina, 1, "Software", "Aplikasi error saat login", "Muncul pesan error saat login ke aplikasi anggaran.", true);
            Add(16, rina, 2, "New Device", "Mouse baru", "Mohon penggantian mouse yang rusak.", true);
            s.NextLogNumber = 17;

            void AT(int category, string keyword, string action)
            {
                s.ActionTakens.Add(new ActionTakenEntry
                {
                    Id = s.ActionTakens.Count + 1,
                    Keyword = keyword,
                    ActionTaken = action,
                    CategoryId = category,
                    TypeId = s.FindCategory(category).TypeId,
                });
            }
            AT(1, "Monitor mati", "Periksa dan ganti kabel power monitor");
            AT(1, "Keyboard rusak", "Ganti keyboard dengan unit cadangan");
            AT(2, "Aplikasi lambat", "Bersihkan cache aplikasi dan mulai ulang");
            AT(2, "Error login", "Reset sesi pengguna di server aplikasi");
            AT(3, "Jaringan putus", "Ganti kabel LAN dan periksa port switch");
            AT(3, "Wifi tidak terhubung", "Hapus profil wifi lalu sambungkan ulang");
            AT(4, "Email tertahan", "Kosongkan kotak surat dan buka ulang Outlook");
            AT(5, "Printer macet", "Keluarkan kertas tersangkut dan bersihkan roller");
            AT(6, "Akses folder", "Berikan hak akses folder sesuai persetujuan atasan");
            AT(6, "Akses VPN", "Buat akun VPN dan kirim panduan koneksi");
            AT(7, "Laptop baru", "Siapkan laptop standar dan serahkan ke pengguna");
            AT(8, "Instalasi software", "Pasang software berlisensi dari repositori internal");
            s.NextActionTakenId = s.ActionTakens.Count + 1;

            s.Holidays.Add(new Holiday { Date = DateTime.SpecifyKind(today.AddDays(10), DateTimeKind.Unspecified), Description = "Libur Nasional" });
            s.Holidays.Add(new Holiday { Date = DateTime.SpecifyKind(today.AddDays(20), DateTimeKind.Unspecified), Description = "Cuti Bersama" });

            s.Slides.Add(new Slide { Id = 1, Png = Png.Blank(640, 320, 0x1E, 0x88, 0xE5) });
            s.Slides.Add(new Slide { Id = 2, Png = Png.Blank(640, 320, 0x43, 0xA0, 0x47) });
            s.ImageCode = 1;

            return s;
        }
    }
}
