using System;
using DalvaRio.Infra;
using DalvaRio.Models;
using DalvaRio.ViewModels;
using Xamarin.Forms.Xaml;
using XamForms.Controls;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Prism.Navigation;
using static DalvaRio.Utils.Enums;
using SkiaSharp;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportFiltersPage : ContentPage, IDestructible
    {
        /// <summary>
        /// Sets up the page chrome when it is built. The cast to NavigationPage throws unless the
        /// application's MainPage is a NavigationPage. The surrounding bar is recoloured even
        /// though this page hides its own navigation bar.
        /// </summary>
        public ReportFiltersPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.FromHex("#1d9fc0");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The status bar colour goes through the platform-specific IStatusBar service each
            // time the page appears, so it is reapplied after returning from other pages.
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1d9fc0");

            if (Device.RuntimePlatform == "iOS")
            {
                // SafeAreaInsets are read here rather than in the constructor, so the header and
                // footer pick up the current notch and home-indicator space.
                var safeInsets = this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
                header.Padding = new Thickness(0, safeInsets.Top, 0, 0);

                // The footer keeps 5 units of top padding and trims the same amount from the
                // bottom inset. For example, a bottom inset of 34 gives Thickness(0, 5, 0, 29).
                footerButton.Padding = new Thickness(0, 5, 0, safeInsets.Bottom - 5);
            }

            try
            {
                var vm = BindingContext as ReportFiltersPageViewModel;
                if (vm != null)
                {
                    // PaintDays is a callback handed to the view model so it can refresh this
                    // page's calendar. It is reassigned on every appearance, replacing any earlier
                    // delegate. OK is only ever enabled here, and only once both the begin and
                    // last date strings are non-empty; it is never disabled.
                    vm.PaintDays = () =>
                    {
                        if (!string.IsNullOrEmpty(vm.BeginDate) && !string.IsNullOrEmpty(vm.LastDate))
                        {
                            vm.CanClickOk = true;
                        }
                        // Assigning SpecialDates alone is followed by RaiseSpecialDatesChanged so
                        // the calendar control redraws the highlighted attendance days.
                        calendar.SpecialDates = vm.Attendances;
                        calendar.RaiseSpecialDatesChanged();
                    };
                }
            }
            catch (Exception e)
            {

            }

        }

        void Year_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (BindingContext is ReportFiltersPageViewModel _vm)
                {
                    // The filter type reaches the view model as the enum member's name string, for
                    // example "Year", not as the enum value itself.
                    var period = Circle.Year.ToString();
                    _vm.ChangeTypeFilter(period);
                }
            }
            catch(Exception ex)
            {

            }
        }

        void Calendar_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The same handler serves both _calendarTapped and _calendarTapped1, as the detach
                // calls in Destroy show.
                if (BindingContext is ReportFiltersPageViewModel _vm)
                {
                    var period = Circle.Calendar.ToString();
                    _vm.ChangeTypeFilter(period);
                }
            }
            catch (Exception ex)
            {

            }
        }

        void ThreeMonths_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (BindingContext is ReportFiltersPageViewModel _vm)
                {
                    var period = Circle.ThreeMonths.ToString();
                    _vm.ChangeTypeFilter(period);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Each paint handler has an enabled and a Disable twin. They differ only in the isDisable
        /// flag, which greys the ring. The 3-months pair is the only one that passes a subtitle.
        /// </summary>
        void PaintSurface3Months(object sender, SkiaSharp.Views.Forms.SKPaintSurfaceEventArgs e)
        {
            try
            {
                CreateButtons(e, "3", false, "meses");
            }
            catch (Exception ex) { }
        }

        void PaintSurface3MonthsDisable(object sender, SkiaSharp.Views.Forms.SKPaintSurfaceEventArgs e)
        {
            try
            {
                CreateButtons(e, "3", true, "meses");
            }
            catch (Exception ex) { }
        }

        void PaintSurfaceYear(object sender, SkiaSharp.Views.Forms.SKPaintSurfaceEventArgs e)
        {
            try
            {
                CreateButtons(e, "ANO", false);
            }
            catch (Exception ex) { }
        }

        void PaintSurfaceYearDisable(object sender, SkiaSharp.Views.Forms.SKPaintSurfaceEventArgs e)
        {
            try
            {
                CreateButtons(e, "ANO", true);
            }
            catch (Exception ex) { }
        }

        void PaintSurfaceCalendar(object sender, SkiaSharp.Views.Forms.SKPaintSurfaceEventArgs e)
        {
            try
            {
                // An empty label makes CreateButtons draw only the ring, with no text.
                CreateButtons(e, "", false);
            }
            catch (Exception ex) { }
        }

        void PaintSurfaceCalendarDisable(object sender, SkiaSharp.Views.Forms.SKPaintSurfaceEventArgs e)
        {
            try
            {
                CreateButtons(e, "", true);
            }
            catch (Exception ex) { }
        }

        void Filter_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            try
            {
                (sender as ListView).SelectedItem = null;
                // Items that are not Category instances are ignored. For a Category, only its Name
                // is passed to ChangeStatus.
                var model = e.Item as Category;
                if (model != null)
                {
                    if (this.BindingContext is ReportFiltersPageViewModel _vm)
                    {
                        _vm.ChangeStatus(model.Name);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Draws a round button on a Skia surface. The canvas is cleared, the ring is drawn, and
        /// then the label is drawn centred, optionally with a smaller subtitle beneath it. Sizes
        /// use integer division of the pixel height. For example, at 120×120 the main text is 40
        /// with a subtitle (30 without one) and the subtitle is 24.
        /// </summary>
        void CreateButtons(SkiaSharp.Views.Forms.SKPaintSurfaceEventArgs e, string text, bool isDisable, string subtitle = "")
        {
            try
            {
                var canvas = e.Surface.Canvas;
                canvas.Clear();
                CreateCircle(e.Info.Height, e.Info.Width, canvas, isDisable);
                var paint = new SKPaint
                {
                    Color = SKColor.Parse("#1d9fc0"),
                    Style = SKPaintStyle.StrokeAndFill,
                    TextSize = e.Info.Height / 3,
                };
                var rec = new SKRect();

                if (!string.IsNullOrEmpty(text))
                {
                    if (string.IsNullOrEmpty(subtitle))
                    {
                        // Without a subtitle the label shrinks to a quarter of the height. Its
                        // baseline is placed at half the height plus half the measured text
                        // height, which centres it vertically; x is centred the same way using the
                        // measured width.
                        paint.TextSize = e.Info.Height / 4;
                        paint.MeasureText(text, ref rec);

                        canvas.DrawText(
                            text,
                            e.Info.Width / 2 - rec.Width / 2,
                            e.Info.Height / 2 + rec.Height / 2,
                            paint);
                    }
                    else
                    {
                        paint.MeasureText(text, ref rec);
                        var paintSecondText = new SKPaint
                        {
                            Color = SKColor.Parse("#1d9fc0"),
                            Style = SKPaintStyle.Fill,
                            TextSize = e.Info.Height / 5
                        };

                        var secondText = new SKRect();
                        paintSecondText.MeasureText(subtitle, ref secondText);

                        // With a subtitle, the main label is raised by the subtitle's measured
                        // height. The subtitle's baseline sits at the centre plus the full label
                        // height, minus half the subtitle height, so the two lines stack around
                        // the middle.
                        canvas.DrawText(
                            text,
                            e.Info.Width / 2 - rec.Width / 2,
                            e.Info.Height / 2 + rec.Height / 2 - secondText.Height,
                            paint);
                        canvas.DrawText(
                            subtitle,
                            e.Info.Width / 2 - secondText.Width / 2,
                            e.Info.Height / 2 + rec.Height - secondText.Height / 2,
                            paintSecondText);
                    }

                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// The ring is centred on the surface, and its radius leaves a margin of a tenth of the
        /// height for the 8-pixel stroke. For a 120-pixel-high surface that is 60 − 12 = 48. It is
        /// grey when isDisable is set.
        /// </summary>
        void CreateCircle(int height, int width, SKCanvas canvas, bool isDisable)
        {
            try
            {
                var paintOut = new SKPaint
                {
                    Color = isDisable ? SKColors.LightGray : SKColor.Parse("#1d9fc0"),
                    Style = SKPaintStyle.Stroke,
                    StrokeWidth = 8
                };
                var drawCircle = new DrawCircle
                {
                    X = width / 2,
                    Y = height / 2,
                    Radius = height / 2 - height / 10,
                    CirclePaint = paintOut
                };
                canvas.DrawCircle(drawCircle.X, drawCircle.Y, drawCircle.Radius, drawCircle.CirclePaint);
            } catch (Exception ex) { }
        }

        /// <summary>
        /// Called by Prism when the page is destroyed. It detaches every handler wired to the named
        /// XAML elements so the page's delegates no longer hang off those controls. Any exception
        /// during detaching is caught and dropped.
        /// </summary>
        public void Destroy()
        {
            try
            {
                _yearTapped.Tapped -= Year_Tapped;
                _calendarTapped.Tapped -= Calendar_Tapped;
                _calendarTapped1.Tapped -= Calendar_Tapped;
                _threeMonthsTapped.Tapped -= ThreeMonths_Tapped;

                _paintSurface3Months.PaintSurface -= PaintSurface3Months;
                _paintSurface3MonthsDisable.PaintSurface -= PaintSurface3MonthsDisable;
                _paintSurfaceYear.PaintSurface -= PaintSurfaceYear;
                _paintSurfaceYearDisable.PaintSurface -= PaintSurfaceYearDisable;
                _paintSurfaceCalendar.PaintSurface -= PaintSurfaceCalendar;
                _paintSurfaceCalendarDisable.PaintSurface -= PaintSurfaceCalendarDisable;

                _listView.ItemTapped -= Filter_ItemTapped;
            }
            catch (Exception ex) { }
        }
    }
}
