/*
 * Sets the status bar colour when the page appears and gives the view model a ChangeSelector
 * callback, which slides the selector to a day column and reloads the list for that day.
 */
using System;
using DalvaRio.Infra;
using DalvaRio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
	public partial class MyDoctorPage : ContentPage
	{
		public MyDoctorPage ()
		{
			InitializeComponent ();
		}
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#f683ae");
            var vm = this.BindingContext as MyDoctorPageViewModel;

            if(vm != null)
            {
                vm.ChangeSelector = obj =>
                {
                    // Each column step is the selector width plus the grid spacing; with width 40,
                    // spacing 5 and index 2, the offset is 90.
                    var d = ((selector.Width + weekGrid.ColumnSpacing)* obj);
                    selector.TranslateTo(d, TranslationY, 250);
                    var data = vm.SelectedWeek.StartDate;

                    // Moves the date back to the Sunday of its week, so a Wednesday start goes
                    // back 3 days.
                    if (((int)data.DayOfWeek) > 0)
                    {
                        data = data.AddDays(-(int)data.DayOfWeek);
                    }
                     
                    // The index counts days from that Sunday, so 0 is Sunday.
                    data = data.AddDays(obj);
                    vm.RefreshList(data);
                }; 
            }
        }
	}
}
