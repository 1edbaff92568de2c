// Stand-in for the app's server: the action-taken directory, the holiday list and the home slider
// (/api/ActionTaken, /api/HariLibur, /api/ImageSlider).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using CyvoNor.ViewModel;

namespace Backend
{
    static class DirectoryEndpoints
    {
        public static void Map(WebApplication app)
        {
            // ---- action-taken directory -----------------------------------------------------
            app.MapGet("/api/ActionTaken", (HttpContext ctx) =>
            {
                int page = Api.PageNumber(ctx);
                return Api.Json(Store.Use(s => Api.Page(s.ActionTakens.OrderBy(e => e.Id), page)
                    .Select(e => Api.ToActionTakenVM(s, e)).ToList()));
            });

            app.MapPost("/api/ActionTaken/SearchActionTaken", async (HttpContext ctx) =>
            {
                int page = Api.PageNumber(ctx);
                var vm = await Api.Read<SearchConditionVM>(ctx);
                if (vm == null) return Api.BadBody();
                return Api.Json(Store.Use(s => Api.Page(SearchActionTaken(s, vm), page)
                    .Select(e => Api.ToActionTakenVM(s, e)).ToList()));
            });

            app.MapPost("/api/ActionTaken/PutActionTaken", async (HttpContext ctx) =>
            {
                var vm = await Api.Read<ActionTakenVM>(ctx);
                if (vm == null) return Api.BadBody();
                return Api.Json(Store.Use(s =>
                {
                    ActionTakenEntry entry = FindEntry(s, vm.Pk_MsDirectoryAT_ID);
                    if (entry == null) return "0|Data tidak ditemukan";
                    if (string.IsNullOrWhiteSpace(vm.Keyword)) return "0|Keyword tidak boleh kosong";
                    if (string.IsNullOrWhiteSpace(vm.ActionTaken)) return "0|Action taken tidak boleh kosong";
                    string type = vm.Fk_TipeDataID?.Trim();
                    if (type != "1" && type != "2") return "0|Jenis log tidak dikenal";
                    Category category = s.FindCategory(vm.ProblemCategoryName);
                    if (category == null) return "0|Kategori tidak ditemukan";
                    entry.Keyword = vm.Keyword;
                    entry.ActionTaken = vm.ActionTaken;
                    entry.TypeId = type == "2" ? 2 : 1;
                    entry.CategoryId = category.Id;
                    return "1";
                }));
            });

            app.MapGet("/api/ActionTaken/DeleteActionTaken", (HttpContext ctx) =>
            {
                string id = Api.Query(ctx, "Pk_MsDirectoryAT_ID");
                return Api.Json(Store.Use(s =>
                {
                    ActionTakenEntry entry = FindEntry(s, id);
                    if (entry == null) return "0|Data tidak ditemukan";
                    s.ActionTakens.Remove(entry);
                    return "1";
                }));
            });

            // ---- holidays -------------------------------------------------------------------
            app.MapGet("/api/HariLibur/GetHariLibur", (HttpContext ctx) =>
            {
                int page = Api.PageNumber(ctx);
                return Api.Json(Store.Use(s => Api.Page(s.Holidays.OrderBy(h => h.Date), page)
                    .Select(h => new HariLibur { Tanggal = DateTime.SpecifyKind(h.Date, DateTimeKind.Unspecified), KeteranganHariLibur = h.Description }).ToList()));
            });

            app.MapPost("/api/HariLibur/AddhariLibur", async (HttpContext ctx) =>
            {
                var vm = await Api.Read<HariLibur>(ctx);
                if (vm == null) return Api.BadBody();
                return Api.Json(Store.Use(s =>
                {
                    DateTime date = vm.Tanggal.Date;
                    if (s.Holidays.Any(h => h.Date.Date == date)) return "0|Tanggal libur sudah terdaftar";
                    s.Holidays.Add(new Holiday
                    {
                        Date = DateTime.SpecifyKind(date, DateTimeKind.Unspecified),
                        Description = vm.KeteranganHariLibur,
                    });
                    return "1";
                }));
            });

            // ---- home slider ----------------------------------------------------------------
            app.MapGet("/api/ImageSlider/GetLatestImageCode", (HttpContext ctx) =>
                Api.Json(Store.Use(s => s.ImageCode)));

            app.MapGet("/api/ImageSlider/GetImageSliderNewsChange", (HttpContext ctx) =>
                Api.Json(Store.Use(s => new ImageSliderNews
                {
                    ImageCode = s.ImageCode,
                    Images = s.Slides.OrderBy(x => x.Id).Select(x => x.Png).ToList(),
                })));
        }

        static ActionTakenEntry FindEntry(Store s, string id)
        {
            int n;
            if (!int.TryParse(id?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) return null;
            return s.ActionTakens.FirstOrDefault(e => e.Id == n);
        }

        /// <summary>
        /// SearchBy "Keyword" or "Action Taken": that field contains Keyword (empty: all). Kategori
        /// "All" (or none) or the category's name. JenisLog "1"/"2" the type, "0" (or anything else) all.
        /// </summary>
        static IEnumerable<ActionTakenEntry> SearchActionTaken(Store s, SearchConditionVM vm)
        {
            IEnumerable<ActionTakenEntry> q = s.ActionTakens.OrderBy(e => e.Id);
            string keyword = (vm.Keyword ?? "").Trim();
            if (keyword.Length > 0)
            {
                if (Api.Same(vm.SearchBy, "Action Taken"))
                {
                    q = q.Where(e => Contains(e.ActionTaken, keyword));
                }
                else
                {
                    q = q.Where(e => Contains(e.Keyword, keyword));
                }
            }

            if (!Api.IsAll(vm.Kategori))
            {
                Category category = s.FindCategory(vm.Kategori);
                int categoryId = category == null ? -1 : category.Id;
                q = q.Where(e => e.CategoryId == categoryId);
            }

            string jenis = vm.JenisLog?.Trim();
            if (jenis == "1") q = q.Where(e => e.TypeId == 1);
            else if (jenis == "2") q = q.Where(e => e.TypeId == 2);

            return q.ToList();
        }

        static bool Contains(string text, string part)
        {
            return text != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
