// Attachment jobs: attach a photo or a PDF, browse by category, view and share an image or a
// PDF, delete one and several; then the rule of the description (the upload kept offline is BackgroundJobTests' 102).
using System;
using System.IO;
using System.Linq;
using Android.Host;
using DalvaRio.Controls;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

namespace DalvaRio.Tests
{
    public class AttachmentJobTests
    {
        /// <summary>AttachmentPage ▸ "+" ▸ type ▸ description (for the user) ▸ OK: the source action sheet is open.</summary>
        internal static string StartAttaching(AppHarness app, string type, string description)
        {
            // "TapPlusIcon" opens the type choice and the type's label picks the category; the
            // popup's OK goes through only with a non-empty description (see
            // EmptyDescriptionIsRefusedWithRedLabels).
            app.Run("tap TapPlusIcon\ntap " + type);
            app.Type("Descrição", description);
            return app.Tap("OK");
        }

        /// <summary>Home ▸ Anexos ▸ attach from source. (AttachmentPage takes one description per visit.)</summary>
        internal static string Attach(AppHarness app, string type, string description, string source = "Abrir Galeria de Imagens")
        {
            // Attach begins by tapping "Anexos" on the home page, so tests that attach twice call
            // app.Back() in between to get home again.
            app.Tap("Anexos");
            StartAttaching(app, type, description);
            return app.Tap(source);
        }

        /// <summary>
        /// Single throws when no row or more than one row has the description, so each test gives
        /// its attachments distinct descriptions; Result blocks until the query ends.
        /// </summary>
        internal static Service.AsyncOff.Models.AttachmentFile Row(string description) =>
            App.Database.GetAttachmentFileAsync().Result.Single(a => a.Description == description);

        /// <summary>The local copy of an attachment (named by its DocsUp hash and its extension).</summary>
        internal static byte[] LocalCopy(Service.AsyncOff.Models.AttachmentFile row) =>
            new Utils.Images().GetByteArrayImageByName(row.DocsUpHashValue + "." + row.FileName.Split('.').Last());

        internal static bool OnServer(string compositionUuid)
        {
            lock (StubServer.Store.Gate)
                return StubServer.Store.List("compositions").Any(c => (string)c["compositionUuid"] == compositionUuid);
        }

        /// <summary>The lines the phone printed (share sheets, opened links, notifications) while the action ran.</summary>
        internal static string Printed(Action action)
        {
            // Lines written through Console while the action runs go into the writer; the finally
            // puts the old output back even when the action throws.
            var saved = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(saved);
            }
            return writer.ToString();
        }

        [Fact]
        public void AttachGalleryImageUploadsItAndSavesItWithThreePoints()
        {
            using (var app = SignIn.Start())
            {
                Assert.Contains("toast: Documento adicionado com sucesso.", Attach(app, "Outros", "Exame de sangue"));

                // The "Outros" label is stored as the file type "Others"; the upload is also
                // checked in the store, where some folder's "compositions" array holds the
                // composition's uuid.
                var row = Row("Exame de sangue");
                Assert.True(row.IsPersisted);
                Assert.Equal("Others", row.FileType);
                Assert.True(OnServer(row.CompositionUuid));
                lock (StubServer.Store.Gate)
                    Assert.Contains(StubServer.Store.Table("folders").Properties(), f => f.Value["compositions"].Any(c => (string)c == row.CompositionUuid));
                Assert.True(LocalCopy(row)?.Length > 0);
                // Attaching one "Others" document gives scores of that kind summing to 3.
                Assert.Equal(3, App.Database.GetScoreAsyncByScoreOf("Others").Result.Sum(s => s.ScoreValue));
            }
        }

        [Fact]
        public void BrowseShowsEachCategoryItsOwnDocuments()
        {
            using (var app = SignIn.Start())
            {
                Attach(app, "Receita", "Receita de óculos");
                app.Back();
                // The second document comes from the camera source rather than the gallery, and
                // under another category, so the Receitas list must leave it out.
                Attach(app, "Outros", "Raio X", "Tirar uma Foto");

                var screen = app.Tap("Receitas");
                Assert.Contains("=== AttachmentListPage \"Receitas\"", screen);
                Assert.Contains("Receita de óculos", screen);
                Assert.DoesNotContain("Raio X", screen);
                // Atestados has no documents, so it shows its empty-state text instead of a list.
                screen = app.Run("back\ntap Atestados");
                Assert.Contains("Clique no botão adicionar para inserir um novo Atestado", screen);
            }
        }

        /// <summary>Sair clears the local attachments: at the next login each category downloads the user's own again, and
        /// none of them is shared with the user.</summary>
        [Fact]
        public void AfterLogoutAndLoginTheCategoriesDownloadTheOwnDocuments()
        {
            using (var app = SignIn.Start())
            {
                Attach(app, "Outros", "Raio X");
                app.Run("back\ntap TapSettings\ntap Sair");
                app.LogIn(SignIn.Email, SignIn.Password);
                // After Sair and a new login the user has no shares, and opening Outros downloads
                // the user's own document again, which Row then finds.
                Assert.Contains("Não há compartilhamentos.", app.Run("tap Anexos\ntap \"Compartilhados Comigo\""));
                Assert.Contains("Raio X", app.Run("back\ntap Outros"));
                Assert.Equal("Others", Row("Raio X").FileType);
            }
        }

        [Fact]
        public void ViewImageAndShareIt()
        {
            using (var app = SignIn.Start())
            {
                Attach(app, "Outros", "Foto do exame");
                // "frame" is the list item; tapping it opens the image viewer.
                Assert.Contains("=== ViewImage", app.Run("tap Outros\ntap frame"));

                // "TapSecondIcon" shares; the printed line reads "share <title> | <path>
                // (<type>)".
                var printed = Printed(() => app.Tap("TapSecondIcon"));
                Assert.Matches(@"share .* \| .*\.png \(image/png\)", printed);
                // The text after '|' and before " (" is the path: "share T | /tmp/a.png
                // (image/png)" gives "/tmp/a.png".
                Assert.True(File.Exists(printed.Split('|')[1].Split(" (")[0].Trim()));
            }
        }

        [Fact]
        public void AttachPdfFromFolderThenViewAndShareIt()
        {
            using (var app = SignIn.Start())
            {
                app.Tap("Anexos");
                // The PDF goes in external storage's Download folder, which the document picker
                // lists as "- Download".
                var download = Path.Combine(AndroidHost.ExternalStorageDir, "Download");
                Directory.CreateDirectory(download);
                using (var document = SKDocument.CreatePdf(Path.Combine(download, "atestado.pdf")))
                {
                    document.BeginPage(200, 200).DrawText("Atestado", 20, 20, new SKPaint());
                    document.EndPage();
                }
                // The page is already AttachmentPage, so StartAttaching is used here instead of
                // Attach.
                StartAttaching(app, "Atestado", "Atestado médico");
                Assert.Contains("- Download", app.Tap("Selecionar Documento"));
                Assert.Contains("toast: Documento adicionado com sucesso.", app.Run("tap Download\ntap atestado.pdf"));

                var screen = app.Run("tap Atestados\ntap GridPdfIcon");
                Assert.Contains("=== PdfViewPage", screen);
                var printed = Printed(() => app.Tap("TapSecondIcon"));
                Assert.Contains(".pdf (application/pdf)", printed);
                // "%PDF" is the header every PDF file starts with, so the shared path must be the
                // PDF itself, not some other file.
                Assert.StartsWith("%PDF", File.ReadAllText(printed.Split('|')[1].Split(" (")[0].Trim()));
                Assert.True(OnServer(Row("Atestado médico").CompositionUuid));
            }
        }

        [Fact]
        public void DeleteOneThenSeveralOnTheServerAndLocally()
        {
            using (var app = SignIn.Start())
            {
                foreach (var description in new[] { "Primeiro", "Segundo", "Terceiro" })
                {
                    Attach(app, "Outros", description);
                    app.Back();
                }
                app.Tap("Anexos");
                // The uuids are read before anything is deleted, since Row finds no row
                // afterwards.
                var uuids = new[] { "Primeiro", "Segundo", "Terceiro" }.Select(d => Row(d).CompositionUuid).ToList();

                app.Run("tap Outros\ntap frame");
                // "TapFirstIcon" in the viewer asks to delete; the confirmation text must appear
                // before Ok is tapped.
                Assert.Contains("Você realmente deseja realmente excluir o arquivo?", app.Tap("TapFirstIcon"));
                app.Tap("Ok");
                Assert.Equal(2, App.Database.GetAttachmentFileAsync().Result.Count);

                // The list takes its selection mode only when opened afresh.
                app.Run("back\ntap Outros\ntap TapFirstIcon\ntap selectAll\ntap delete");
                // This Ok deletes the two remaining rows, so the category falls back to its
                // empty-state text.
                var screen = app.Tap("Ok");
                Assert.Contains("Clique no botão adicionar para inserir um novo Anexo", screen);
                Assert.Empty(App.Database.GetAttachmentFileAsync().Result);
                // OnServer serves as the predicate: the check fails if any of the three uuids, the
                // first deleted one included, is still among the compositions.
                Assert.DoesNotContain(uuids, OnServer);
            }
        }

        [Fact]
        public void EmptyDescriptionIsRefusedWithRedLabels()
        {
            using (var app = SignIn.Start())
            {
                app.Tap("Anexos");
                app.Run("tap TapPlusIcon\ntap Outros");
                // OK with an empty description leaves the popup open and never shows the source
                // sheet.
                var screen = app.Tap("OK");

                Assert.Contains("=== popup EntryAndSelectPopUp", screen);
                Assert.DoesNotContain("Abrir Galeria de Imagens", screen);
                // PopupStack's last entry is the topmost popup, the one still open; its
                // description label must have turned red.
                var popup = (EntryAndSelectPopUp)PopupNavigation.Instance.PopupStack.Last();
                Assert.Equal(Color.Red, popup.FindByName<Label>("attachementDescription").TextColor);
            }
        }
    }
}
