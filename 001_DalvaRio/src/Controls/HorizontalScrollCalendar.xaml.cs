/*
 * Shows a swipeable carousel of weeks and keeps it centred on the middle page by sliding a window
 * of weeks held in the top diary page's view model. When the carousel settles on a position, the
 * handler finds that page's binding context and updates it. For a later or earlier week it shifts
 * AllWeeks by one week; for the same week it only re-picks the day. It then updates the selected
 * week and day and snaps the carousel back to position 1. Other code pauses and resumes the
 * handler through the "StopEventPosition" and "StartEventPosition" messages, and Destroy detaches
 * everything.
 */
using CarouselView.FormsPlugin.Abstractions;
using DalvaRio.Models;
using DalvaRio.ViewModels;
using Prism.Navigation;
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HorizontalScrollCalendar : ContentView, IDestructible
    {
        public HorizontalScrollCalendar()
        {
            InitializeComponent();

            // The subscriber key is a shared string literal rather than this instance, so
            // unsubscribing first leaves exactly one subscription per message, held by the most
            // recently constructed calendar.
            MessagingCenter.Unsubscribe<string>("StopEventPosition", "stopEventPosition");
            MessagingCenter.Subscribe<string>("StopEventPosition", "stopEventPosition", (sender) =>
            {
                try
                {
                    // Detaching lets the view model rebuild AllWeeks or move the carousel without
                    // each position change reshaping the week window.
                    carousel.PositionSelected -= CarouselViewControl_PositionSelectedAsync;
                }
                catch (Exception ex)
                {
                }
            });

            MessagingCenter.Unsubscribe<string>("StartEventPosition", "startEventPosition");
            MessagingCenter.Subscribe<string>("StartEventPosition", "startEventPosition", (sender) =>
            {
                try
                {
                    // Re-attaching and then moving to position 1 centres the carousel on the
                    // middle week, which runs the handler once for that position.
                    carousel.PositionSelected += CarouselViewControl_PositionSelectedAsync;
                    carousel.Position = 1;
                }
                catch (Exception ex)
                {
                }
            });
        }


        /// <summary>
        /// Index 1 of AllWeeks is treated as the current week, and the pages either side of it are
        /// the swipe targets; every branch ends by returning the carousel to position 1.
        /// </summary>
        private void CarouselViewControl_PositionSelectedAsync(object sender, PositionSelectedEventArgs e)
        {
            try
            {
                // Only the page on top of the navigation stack is consulted, so the handler does
                // nothing when another page is showing or its context is neither diary view model.
                var bindingContext = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault()?.BindingContext;

                var context = bindingContext as DiaryPageIOSViewModel;
                if (context != null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // ElementAtOrDefault returns null for an index outside the list, so a
                        // stale position after the list changed is ignored.
                        if (context.AllWeeks.ElementAtOrDefault(e.NewValue) != null)
                        {
                            CultureInfo currentCI = CultureInfo.CurrentCulture;
                            Calendar myCal = currentCI.Calendar;
                            CalendarWeekRule myCWR = currentCI.DateTimeFormat.CalendarWeekRule;
                            // Setting carousel.Position below raises PositionSelected again;
                            // detaching here stops that from shifting the window a second time,
                            // and it is re-attached after the branches.
                            carousel.PositionSelected -= CarouselViewControl_PositionSelectedAsync;
                            //Swipe to right
                            if (e.NewValue <= context.AllWeeks.Count - 1 && context.AllWeeks[e.NewValue].StartDate.Date > context.AllWeeks[1].StartDate.Date 
                                && myCal.GetWeekOfYear(context.AllWeeks[e.NewValue].StartDate, myCWR, context.AllWeeks[e.NewValue].StartDate.DayOfWeek) != myCal.GetWeekOfYear(context.AllWeeks[1].StartDate.Date, myCWR, context.AllWeeks[1].StartDate.DayOfWeek))
                            {
                                // With pages for weeks A, B, C and a swipe to C, appending D and
                                // dropping A gives B, C, D, so C becomes the new middle page at
                                // index 1.
                                context.AllWeeks.Add(new WeekCalendarModel { StartDate = context.AllWeeks[e.NewValue].StartDate.AddDays(7), TapCommand = context.TapCommand });
                                context.AllWeeks.RemoveAt(0);
                                context.SelectedWeek = context.AllWeeks[1];
                                // Keeps the same weekday in the new week: if StartDate is a Sunday
                                // on the 10th (DayOfWeek 0) and DayPosition is 3, AddDays(3) lands
                                // on the 13th and ChangeDay receives 13.
                                context.ChangeDay((context.AllWeeks[1].StartDate.AddDays(context.DayPosition - (int)context.AllWeeks[1].StartDate.DayOfWeek).Day));
                                carousel.Position = 1;
                            }

                            //Swipe to left
                            else if (e.NewValue <= context.AllWeeks.Count - 1 && context.AllWeeks[e.NewValue].StartDate.Date < context.AllWeeks[1].StartDate.Date
                                && myCal.GetWeekOfYear(context.AllWeeks[e.NewValue].StartDate, myCWR, context.AllWeeks[e.NewValue].StartDate.DayOfWeek) != myCal.GetWeekOfYear(context.AllWeeks[1].StartDate.Date, myCWR, context.AllWeeks[1].StartDate.DayOfWeek))
                            {
                                // Mirror of the right swipe: with A, B, C and a swipe to A,
                                // inserting the week before A and dropping C puts A at index 1.
                                context.AllWeeks.Insert(0, new WeekCalendarModel { StartDate = context.AllWeeks[e.NewValue].StartDate.AddDays(-7), TapCommand = context.TapCommand });
                                // RemoveAt runs after Insert, so Count - 1 refers to the last item
                                // of the list that already holds the new first week.
                                context.AllWeeks.RemoveAt(context.AllWeeks.Count - 1);
                                context.SelectedWeek = context.AllWeeks[1];
                                context.ChangeDay((context.AllWeeks[1].StartDate.AddDays(context.DayPosition - (int)context.AllWeeks[1].StartDate.DayOfWeek).Day));
                                carousel.Position = 1;
                            }

                            //Same week calc
                            else if (e.NewValue <= context.AllWeeks.Count - 1 && context.AllWeeks[e.NewValue].StartDate.Date == context.AllWeeks[1].StartDate.Date &&
                                myCal.GetWeekOfYear(context.AllWeeks[e.NewValue].StartDate, myCWR, context.AllWeeks[e.NewValue].StartDate.DayOfWeek) == myCal.GetWeekOfYear(context.AllWeeks[1].StartDate.Date, myCWR, context.AllWeeks[1].StartDate.DayOfWeek))
                            {
                                // The "dd" format gives a two-digit day of month, for example
                                // "07", which converts to 7 and becomes the selected day.
                                context.ChangeDay(Convert.ToInt32(context.AllWeeks[e.NewValue].StartDate.ToString("dd")));
                                carousel.Position = 1;
                            }

                            // Re-attaching runs on every path through this block, including when
                            // no branch matched.
                            carousel.PositionSelected += CarouselViewControl_PositionSelectedAsync;
                        }

                    });
                }
                else
                {
                    // Reached when the top page's context is not the iOS view model; the same
                    // context is read again and tried as the Android diary view model.
                    var bindingContextAndroid = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault()?.BindingContext;
                    var contextAndroid = bindingContextAndroid as DiaryPageViewModel;
                    if (contextAndroid != null)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (contextAndroid.AllWeeks.ElementAtOrDefault(e.NewValue) != null)
                            {
                                CultureInfo currentCI = CultureInfo.CurrentCulture;
                                Calendar myCal = currentCI.Calendar;
                                CalendarWeekRule myCWR = currentCI.DateTimeFormat.CalendarWeekRule;
                                // The Android branch repeats the iOS logic step for step against
                                // DiaryPageViewModel, so the two must be kept in line when either
                                // changes.
                                carousel.PositionSelected -= CarouselViewControl_PositionSelectedAsync;
                                //Swipe to right
                                if (e.NewValue <= contextAndroid.AllWeeks.Count - 1 && contextAndroid.AllWeeks[e.NewValue].StartDate.Date > contextAndroid.AllWeeks[1].StartDate.Date
                                    && myCal.GetWeekOfYear(contextAndroid.AllWeeks[e.NewValue].StartDate, myCWR, contextAndroid.AllWeeks[e.NewValue].StartDate.DayOfWeek) != myCal.GetWeekOfYear(contextAndroid.AllWeeks[1].StartDate.Date, myCWR, contextAndroid.AllWeeks[1].StartDate.DayOfWeek))
                                {
                                    // Same window shift to the right as the iOS branch: append the
                                    // week after the chosen one, drop the oldest, and recentre.
                                    contextAndroid.AllWeeks.Add(new WeekCalendarModel { StartDate = contextAndroid.AllWeeks[e.NewValue].StartDate.AddDays(7), TapCommand = contextAndroid.TapCommand });
                                    contextAndroid.AllWeeks.RemoveAt(0);
                                    contextAndroid.SelectedWeek = contextAndroid.AllWeeks[1];
                                    contextAndroid.ChangeDay((contextAndroid.AllWeeks[1].StartDate.AddDays(contextAndroid.DayPosition - (int)contextAndroid.AllWeeks[1].StartDate.DayOfWeek).Day));
                                    carousel.Position = 1;
                                }

                                //Swipe to left
                                else if (e.NewValue <= contextAndroid.AllWeeks.Count - 1 && contextAndroid.AllWeeks[e.NewValue].StartDate.Date < contextAndroid.AllWeeks[1].StartDate.Date
                                    && myCal.GetWeekOfYear(contextAndroid.AllWeeks[e.NewValue].StartDate, myCWR, contextAndroid.AllWeeks[e.NewValue].StartDate.DayOfWeek) != myCal.GetWeekOfYear(contextAndroid.AllWeeks[1].StartDate.Date, myCWR, contextAndroid.AllWeeks[1].StartDate.DayOfWeek))
                                {
                                    // Same shift to the left: prepend the week before the chosen
                                    // one and drop the newest.
                                    contextAndroid.AllWeeks.Insert(0, new WeekCalendarModel { StartDate = contextAndroid.AllWeeks[e.NewValue].StartDate.AddDays(-7), TapCommand = contextAndroid.TapCommand });
                                    contextAndroid.AllWeeks.RemoveAt(contextAndroid.AllWeeks.Count - 1);
                                    contextAndroid.SelectedWeek = contextAndroid.AllWeeks[1];
                                    contextAndroid.ChangeDay((contextAndroid.AllWeeks[1].StartDate.AddDays(contextAndroid.DayPosition - (int)contextAndroid.AllWeeks[1].StartDate.DayOfWeek).Day));
                                    carousel.Position = 1;
                                }

                                //Same week calc
                                else if (e.NewValue <= contextAndroid.AllWeeks.Count - 1 && contextAndroid.AllWeeks[e.NewValue].StartDate.Date == contextAndroid.AllWeeks[1].StartDate.Date &&
                                    myCal.GetWeekOfYear(contextAndroid.AllWeeks[e.NewValue].StartDate, myCWR, contextAndroid.AllWeeks[e.NewValue].StartDate.DayOfWeek) == myCal.GetWeekOfYear(contextAndroid.AllWeeks[1].StartDate.Date, myCWR, contextAndroid.AllWeeks[1].StartDate.DayOfWeek))
                                {
                                    // Same-week case: only the day changes, taken as the day of
                                    // month of the chosen page's start date.
                                    contextAndroid.ChangeDay(Convert.ToInt32(contextAndroid.AllWeeks[e.NewValue].StartDate.ToString("dd")));
                                    carousel.Position = 1;
                                }

                                carousel.PositionSelected += CarouselViewControl_PositionSelectedAsync;
                            }

                        });
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// On a size change such as a rotation, the date picker property of whichever diary view
        /// model is bound is restored from its OrientationDate.
        /// </summary>
        void Handle_SizeChanged(object sender, EventArgs e)
        {
            if (BindingContext is DiaryPageViewModel)
            {
                (BindingContext as DiaryPageViewModel).DatePickerDiary = (BindingContext as DiaryPageViewModel).OrientationDate;
            }
            else if (BindingContext is DiaryPageIOSViewModel)
            {
                (BindingContext as DiaryPageIOSViewModel).DatePickerRec = (BindingContext as DiaryPageIOSViewModel).OrientationDate;
            }
        }

        /// <summary>
        /// Undoes both event hookups and both message subscriptions. Because the subscriber keys
        /// are shared literals, this removes them whichever calendar instance registered them.
        /// </summary>
        public void Destroy()
        {
            carousel.PositionSelected -= CarouselViewControl_PositionSelectedAsync;
            carousel.SizeChanged -= Handle_SizeChanged;
            MessagingCenter.Unsubscribe<string>("StartEventPosition", "startEventPosition");
            MessagingCenter.Unsubscribe<string>("StopEventPosition", "stopEventPosition");
        }
    }
}
