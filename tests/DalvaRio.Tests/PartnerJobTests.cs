// Partner jobs: the partner list of the city, search by name, category filter, the city,
// favourites, hot deals, a partner's page and contacts, favourite / unfavourite; then the rules they rest on.
using System.Linq;
using DalvaRio.Service;
using DalvaRio.Service.Infra;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DalvaRio.Tests
{
    /// <summary>
    /// Every test signs in on its own app. Several tests change the stub server's seed partners
    /// before the list is opened, so that each case sees its own data.
    /// </summary>
    public class PartnerJobTests
    {
        /// <summary>
        /// The seeded Ribeirão Preto pharmacy, which most tests use as the partner in the city's
        /// list.
        /// </summary>
        const string Farmacia = "Farmácia Bem Estar Ribeirão";

        /// <summary>
        /// Opens the partner list from the home page and returns its screen.
        /// </summary>
        static string OpenPartners(AppHarness app) => app.Tap("Descontos em parceiros");

        [Fact]
        public void PartnerListShowsTheCityPartners()
        {
            using (var app = SignIn.Start())
            {
                var screen = OpenPartners(app);
                Assert.Contains("=== PartnersListingPage", screen);
                Assert.Contains(Farmacia, screen);
                Assert.Contains("Ótica Visão Clara", screen);
                // The Rio de Janeiro partner must not appear in the Ribeirão Preto list.
                Assert.DoesNotContain("Drogaria Carioca", screen);
            }
        }

        /// <summary>Located in Belo Horizonte, where no partner is: the list falls back to Ribeirão Preto's.</summary>
        [Fact]
        public void LocatedCityWithoutPartnersFallsBackToRibeiraoPreto()
        {
            // The old value is kept and put back in finally, so the test's coordinates do not
            // reach later tests. SetEnvironmentVariable with null removes the variable, so one
            // that was unset stays unset.
            var position = System.Environment.GetEnvironmentVariable("DALVARIO_POSITION");
            System.Environment.SetEnvironmentVariable("DALVARIO_POSITION", "-19.92,-43.94");
            try
            {
                using (var app = SignIn.Start())
                    Assert.Contains(Farmacia, OpenPartners(app));
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("DALVARIO_POSITION", position);
            }
        }

        [Fact]
        public void SearchByNameShowsTheMatchingPartners()
        {
            using (var app = SignIn.Start())
            {
                OpenPartners(app);
                app.Tap("TapSearch");
                // Five letters is above the three-letter minimum that SearchIgnoresTwoLetters
                // checks.
                var screen = app.Type("Pesquisar", "Ótica");
                Assert.Contains("Ótica Visão Clara", screen);
                Assert.DoesNotContain(Farmacia, screen);
            }
        }

        [Fact]
        public void CategoryFilterKeepsThatCategory()
        {
            using (var app = SignIn.Start())
            {
                OpenPartners(app);
                app.Tap("TapFilters");
                app.Tap("Academia");
                var screen = app.Tap("OK");
                Assert.Contains("Academia Movimento Fitness", screen);
                Assert.DoesNotContain(Farmacia, screen);
            }
        }

        [Fact]
        public void ChosenCityReloadsTheList()
        {
            using (var app = SignIn.Start())
            {
                OpenPartners(app);
                // Tapping the city name opens the city list, and picking a city there reloads the
                // partners.
                Assert.Contains("=== CitiesListPage", app.Tap("Ribeirão Preto"));
                var screen = app.Tap("Rio de Janeiro");
                Assert.Contains("=== PartnersListingPage", screen);
                Assert.Contains("Drogaria Carioca Copacabana", screen);
                Assert.DoesNotContain(Farmacia, screen);
            }
        }

        [Fact]
        public void FavouritesTabShowsTheFavouritePartners()
        {
            using (var app = SignIn.Start())
            {
                var farmacia = StubServer.Store.SeedList("partners").First(p => (string)p["businessName"] == Farmacia);
                // The favourite is set through the service call with the app's token and user, not
                // through the UI. GetAwaiter().GetResult() blocks until the call ends.
                var reaction = ClinicalServices.FavoritePartner(new FirstReactionRequest { objectIdentifier = (string)farmacia["uuid"], objectType = "Provider", reactionType = "favorite", objectSpecialization = "partners" },
                    DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo).GetAwaiter().GetResult();
                // A null Error means the service call did not fail.
                Assert.Null(reaction.Error);
                OpenPartners(app);
                // The heart tab lists only favourite partners.
                var screen = app.Tap("TapHeart");
                Assert.Contains(Farmacia, screen);
                Assert.DoesNotContain("Ótica Visão Clara", screen);
            }
        }

        [Fact]
        public void HotDealsOpenThePartner()
        {
            using (var app = SignIn.Start())
            {
                OpenPartners(app);
                var screen = app.Tap("TapFire");
                Assert.Contains("Ofertas", screen);
                Assert.Contains("Genéricos com 20% off", screen);
                // Ver tudo opens the full hot-deals page, and tapping an offer there opens its
                // partner's page.
                Assert.Contains("=== HotDealsPage", app.Tap("Ver tudo"));
                screen = app.Tap("Matrícula grátis");
                Assert.Contains("=== PartnerPage", screen);
                Assert.Contains("Academia Movimento Fitness", screen);
            }
        }

        [Fact]
        public void PartnerContactsAreOpened()
        {
            using (var app = SignIn.Start())
            using (var opened = new Opened())
            {
                OpenPartners(app);
                Assert.Contains("=== PartnerPage", app.Tap(Farmacia));
                app.Tap("partner_whatsapp_icon");
                app.Tap("partner_internet_icon");
                app.Tap("Social");
                app.Tap("TapTwitter");
                app.Tap("TapInsta");
                app.Tap("TapFace");
                app.Tap("Localizações");
                app.Tap("Rua Duque de Caxias, 800 - Centro, Ribeirão Preto/SP");
                // Six URIs are expected, in tap order: the chat link, the site, the three social
                // pages and the map directions.
                var uris = opened.Uris;
                Assert.StartsWith("https://api.whatsapp.com/send?phone=+5516991230800&text=", uris[0]);
                Assert.Equal(new[] { "https://farmaciarp.example/", "https://twitter.com/farmaciabemestarrp", "https://www.instagram.com/farmaciabemestarrp", "https://www.facebook.com/farmaciabemestarrp" }, uris.Skip(1).Take(4));
                Assert.StartsWith("https://www.google.com/maps/dir/?api=1&destination=Rua Duque de Caxias, 800", uris[5]);
            }
        }

        [Fact]
        public void FavouriteAndUnfavouriteAreSeenOnTheNextLoad()
        {
            using (var app = SignIn.Start())
            {
                OpenPartners(app);
                app.Tap(Farmacia);
                // A heart tap on the partner page sets the favourite, which the list's heart tab
                // shows after going back.
                app.Tap("TapHeart");
                app.Tap("BackTap");
                Assert.Contains(Farmacia, app.Tap("TapHeart"));
                app.Tap("TapBack");

                OpenPartners(app);
                app.Tap("TapHeart");
                app.Tap(Farmacia);
                app.Tap("TapHeart");
                app.Tap("BackTap");
                // Removed from favourites, the partner leaves the favourites tab empty.
                Assert.Contains("Nenhum estabelecimento encontrado", app.Screen);
                // Single proves that the favourite and its removal changed one reaction row, not
                // two; its numeric value ends at 0.
                var reaction = StubServer.Store.List("reactions").Cast<JObject>().Single();
                Assert.Equal(0, (int)reaction["reactionValueNumeric"]);
            }
        }

        [Fact]
        public void SecondTapOnTheHeartTakesTheFavouriteBack()
        {
            using (var app = SignIn.Start())
            {
                OpenPartners(app);
                // The same steps as the previous test, run as one script with two heart taps in a
                // row.
                app.Run("tap \"" + Farmacia + "\"\ntap TapHeart\ntap TapHeart\ntap BackTap");
                Assert.Contains("Nenhum estabelecimento encontrado", app.Tap("TapHeart"));
                Assert.Equal(0, (int)StubServer.Store.List("reactions").Cast<JObject>().Single()["reactionValueNumeric"]);
            }
        }

        // ---- rules ----

        /// <summary>The list asks 50 partners a page; scrolling to the last one loads the next page.</summary>
        [Fact]
        public void ListLoadsTheNextPageAtItsEnd()
        {
            using (var app = SignIn.Start())
            {
                var seed = StubServer.Store.SeedList("partners");
                var model = (JObject)seed.First(p => (string)p["businessName"] == Farmacia);
                // Adds 55 copies of the pharmacy with new uuids and names "Zz Parceiro 01" to "Zz
                // Parceiro 55", so the list holds more than one page of 50.
                for (int i = 1; i <= 55; i++)
                {
                    var partner = (JObject)model.DeepClone();
                    partner["uuid"] = System.Guid.NewGuid().ToString();
                    partner["businessName"] = partner["name"] = "Zz Parceiro " + i.ToString("00");
                    seed.Add(partner);
                }
                OpenPartners(app);
                // Tap throws ScreenException when the text is not on screen, so the 55th copy is
                // not on the first page.
                Assert.Throws<Android.Host.ScreenException>(() => app.Tap("Zz Parceiro 55"));
                app.Tap("Zz Parceiro 47");
                Assert.Contains("=== PartnersListingPage", app.Back());
                // After the 47th has been reached and the app is back on the list, the 55th can be
                // tapped, so the next page has been loaded.
                Assert.Contains("Zz Parceiro 55", app.Tap("Zz Parceiro 55"));
            }
        }

        /// <summary>A partner without a discount title opens with all its details.</summary>
        [Fact]
        public void PartnerWithoutDiscountTitleOpens()
        {
            using (var app = SignIn.Start())
            {
                var otica = (JObject)StubServer.Store.SeedList("partners").First(p => (string)p["businessName"] == "Ótica Visão Clara");
                // The field is removed from the seed data, so the partner arrives without a
                // discount title.
                otica.Remove("partnerDiscountPercentTitle");
                OpenPartners(app);
                var screen = app.Tap("Ótica Visão Clara");
                Assert.Contains("=== PartnerPage", screen);
                Assert.Contains("Formas de Pagamentos\n  Dinheiro\n  Pix", screen);
            }
        }

        /// <summary>A filter after another city's list filters that city's partners.</summary>
        [Fact]
        public void FilterAfterAChosenCityFiltersItsPartners()
        {
            using (var app = SignIn.Start())
            {
                OpenPartners(app);
                // The first filter applies to Ribeirão Preto. The city is then changed and a
                // second filter picked.
                app.Run("tap TapFilters\ntap Academia\ntap OK");
                app.Tap("Ribeirão Preto");
                app.Tap("Rio de Janeiro");
                app.Run("tap TapFilters\ntap Farmácia");
                var screen = app.Tap("OK");
                // The result holds Rio's pharmacy and not Ribeirão's, so the second filter ran on
                // the chosen city's partners.
                Assert.Contains("Drogaria Carioca Copacabana", screen);
                Assert.DoesNotContain(Farmacia, screen);
            }
        }

        /// <summary>A delivery-only partner's offer is shown with the others.</summary>
        [Fact]
        public void OfferOfAPartnerWithoutAddressIsShown()
        {
            using (var app = SignIn.Start())
            {
                ((JObject)StubServer.Store.SeedList("partners").First(p => (string)p["businessName"] == Farmacia)).Remove("typeAddressesENDCOMERCIAL");
                OpenPartners(app);
                var screen = app.Tap("TapFire");
                // The offer of the partner whose address was removed is still listed, alongside
                // the other partner's offer.
                Assert.Contains("Genéricos com 20% off", screen);
                Assert.Contains("Matrícula grátis", screen);
            }
        }

        /// <summary>The search runs from three letters: two leave the list as it is.</summary>
        [Fact]
        public void SearchIgnoresTwoLetters()
        {
            using (var app = SignIn.Start())
            {
                OpenPartners(app);
                app.Tap("TapSearch");
                // With two letters the search does not run, so partners of unrelated names stay in
                // the list.
                var screen = app.Type("Pesquisar", "Ót");
                Assert.Contains(Farmacia, screen);
                Assert.Contains("Academia Movimento Fitness", screen);
            }
        }
    }
}
