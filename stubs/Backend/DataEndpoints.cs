// Stand-in for the app's server: accounts, categories, input window and registrations
// (/api/Data, /api/BatasInput, /api/Register).
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using CyvoNor.ViewModel;

namespace Backend
{
    static class DataEndpoints
    {
        public static void Map(WebApplication app)
        {
            // [{kategori_name}] of every category, whatever n is.
            app.MapGet("/api/Data/GetCategory/{n}", (HttpContext ctx) =>
                Api.Json(Store.Use(s => s.Categories.OrderBy(c => c.Id)
                    .Select(c => new { kategori_name = c.Name }).ToList())));

            app.MapPost("/api/Data/Login", async (HttpContext ctx) =>
            {
                var vm = await Api.Read<SignUpVM>(ctx);
                if (vm == null) return Api.BadBody();
                return Api.Json(Store.Use(s => Login(s, vm)));
            });

            app.MapPost("/api/Data/ChangePassword", async (HttpContext ctx) =>
            {
                var vm = await Api.Read<SignUpVM>(ctx);
                if (vm == null) return Api.BadBody();
                return Api.Json(Store.Use(s =>
                {
                    User user = s.FindUser(vm.email);
                    if (user == null) return "0|Email tidak terdaftar";
                    if (string.IsNullOrEmpty(vm.password)) return "0|Password tidak boleh kosong";
                    user.PasswordHash = vm.password.Trim().ToLowerInvariant();
                    user.IsNewPassword = false;
                    return "1";
                }));
            });

            app.MapPost("/api/Data/GetProfile", async (HttpContext ctx) =>
            {
                var vm = await Api.Read<StringNameVM>(ctx);
                if (vm == null) return Api.BadBody();
                return Api.Json(Store.Use(s =>
                {
                    User user = s.FindUser(vm.string_Name);
                    if (user != null) return Api.ToSignUpVM(s, user);
                    Registration reg = s.FindRegistration(vm.string_Name);
                    if (reg != null) return Api.ToSignUpVM(reg);
                    return Api.Refusal("Data pengguna tidak ditemukan");
                }));
            });

            // The body is the plain e-mail as a JSON string; the store holds it encrypted.
            app.MapPost("/api/Data/UpdateLastAccessDate", async (HttpContext ctx) =>
            {
                string email = await Api.Read<string>(ctx);
                if (string.IsNullOrWhiteSpace(email)) return Api.BadBody();
                string encrypted = Seed.Enc(email.Trim());
                return Api.Json(Store.Use(s =>
                {
                    User user = s.FindUser(encrypted) ?? s.FindUser(email.Trim());
                    if (user == null) return "0|Email tidak terdaftar";
                    DateTime now = DateTime.Now;
                    user.LastAccessDate = now;
                    return "1|" + Api.Format(now);
                }));
            });

            // "1" when that complaint is UnCompleted, else "0".
            app.MapPost("/api/Data/CheckComplainStatus", async (HttpContext ctx) =>
            {
                var vm = await Api.Read<SearchConditionVM>(ctx);
                if (vm == null) return Api.BadBody();
                return Api.Json(Store.Use(s =>
                {
                    Complaint c = s.FindComplaint(vm.Keyword);
                    return c != null && c.StatusName == Api.UnCompleted ? "1" : "0";
                }));
            });

            app.MapGet("/api/BatasInput/GetCanInput", (HttpContext ctx) =>
                Api.Json(Store.Use(s =>
                {
                    DateTime today = DateTime.Today;
                    return s.Holidays.Any(h => h.Date.Date == today) ? "0|Tidak bisa input diluar jam kerja" : "1";
                })));

            app.MapGet("/api/Register/GetRegisterList", (HttpContext ctx) =>
                Api.Json(Store.Use(s => s.Registrations.OrderBy(r => r.RegisteredDate).Select(r => new RegisterListVM
                {
                    email = r.Email,
                    employee_name = r.EmployeeName,
                    group_id = null,
                    group_name = null,
                    group_description = null,
                    Status = r.Status,
                }).ToList())));

            app.MapGet("/api/Register/GetGroup", (HttpContext ctx) =>
                Api.Json(Store.Use(s => s.Groups.Select(g => new { group_name = g.GroupName }).ToList())));

            app.MapPost("/api/Register/ApproveRegister", async (HttpContext ctx) =>
            {
                var vm = await Api.Read<RegisterListVM>(ctx);
                if (vm == null) return Api.BadBody();
                return Api.Json(Store.Use(s =>
                {
                    Registration reg = s.FindRegistration(vm.email);
                    if (reg == null) return "0|Registrasi tidak ditemukan";
                    AccessGroup group = s.Groups.FirstOrDefault(g => Api.Same(g.GroupName, vm.group_name))
                        ?? s.Groups.FirstOrDefault(g => g.GroupId == vm.group_id);
                    if (group == null) return "0|Group tidak ditemukan";
                    if (s.FindUser(reg.Email) != null) return "0|Email sudah terdaftar";
                    s.Registrations.Remove(reg);
                    s.Users.Add(new User
                    {
                        EmployeeId = reg.EmployeeId,
                        Email = reg.Email,
                        EmployeeName = reg.EmployeeName,
                        PasswordHash = reg.PasswordHash,
                        GroupId = group.GroupId,
                        Phone = reg.Phone,
                        Extension = reg.Extension,
                        Biro = reg.Biro,
                        IsNewPassword = false,
                    });
                    return "1";
                }));
            });

            app.MapPost("/api/Register/DeleteRegister", async (HttpContext ctx) =>
            {
                var vm = await Api.Read<RegisterListVM>(ctx);
                if (vm == null) return Api.BadBody();
                return Api.Json(Store.Use(s =>
                {
                    Registration reg = s.FindRegistration(vm.email);
                    if (reg == null) return "0|Registrasi tidak ditemukan";
                    s.Registrations.Remove(reg);
                    return "1";
                }));
            });
        }

        static SignUpVM Login(Store s, SignUpVM vm)
        {
            string password = (vm.password ?? "").Trim().ToLowerInvariant();
            User user = s.FindUser(vm.email);
            if (user != null)
            {
                if (password.Length == 0 || user.PasswordHash != password)
                {
                    return Api.Refusal("Email atau password salah");
                }
                user.LastLoginDate = DateTime.Now;
                if (!string.IsNullOrEmpty(vm.FcmToken)) user.FcmToken = vm.FcmToken;
                return Api.ToSignUpVM(s, user);
            }

            Registration reg = s.FindRegistration(vm.email);
            if (reg != null && password.Length > 0 && reg.PasswordHash == password)
            {
                return Api.Refusal("Akun anda belum disetujui admin");
            }
            return Api.Refusal("Email atau password salah");
        }
    }
}
