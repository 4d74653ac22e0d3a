/*
 * A gallery control that lays out attachment tiles in a grid, two per row, and lets the user
 * select tiles and delete them. The grid is built two ways: in bulk by RebuildColumns and
 * LoadItems whenever Columns or ItemSource is replaced, and one tile at a time by
 * ItemSource_CollectionChanged as items are added to the bound collection. A long tap on a tile,
 * or a "commandContext" message, switches to selection mode through ShowContext, which shows the
 * context menu and collects the composition UUIDs of the chosen tiles in the static _selectedItems
 * list. Delete sends those UUIDs to ClinicalServices and the local database, while Back leaves
 * selection mode. Several methods find the current AttachmentListPageViewModel at the top of the
 * main page's navigation stack and update its icons or reload its data.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Acr.UserDialogs;
using static DalvaRio.Utils.Enums;
using DalvaRio.Infra;
using DalvaRio.Models;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using DalvaRio.Utils;
using DalvaRio.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamEffects;
using DalvaRio.Service.AsyncOff.Models;
using System.Threading.Tasks;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class GridListControl : ContentView, IDestructible
    {
        /// <summary>
        /// The bindable collection of gallery models. Replacing it triggers OnPropertyChanged,
        /// which rebuilds the grid and subscribes to the new collection's CollectionChanged event.
        /// </summary>
        public static BindableProperty ItemSourceProperty =
        BindableProperty.Create(propertyName: "ItemSource",
            returnType: typeof(ObservableCollection<AttachmentGalleryModel>),
            declaringType: typeof(ObservableCollection<AttachmentGalleryModel>),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Number of equal star-width columns RebuildColumns creates, 2 by default. The
        /// CollectionChanged path places tiles in columns 0 and 1 only, whatever this value is.
        /// </summary>
        public static BindableProperty ColumnsProperty =
            BindableProperty.Create(propertyName: "Columns",
                returnType: typeof(int),
                declaringType: typeof(int),
                defaultValue: 2,
                defaultBindingMode: BindingMode.OneWay);


        public ObservableCollection<AttachmentGalleryModel> ItemSource
        {
            get { return (ObservableCollection<AttachmentGalleryModel>)GetValue(ItemSourceProperty); }
            set { SetValue(ItemSourceProperty, value); }
        }

        public int Columns
        {
            get { return (int)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        private INavigationService _navigation;
        /// <summary>
        /// Attachment type of the last record mapped in Delete. After the delete loop it is passed
        /// to LoadDataAsync so the page reloads that list. If a record's type matches no branch,
        /// the value from an earlier record or the default is kept.
        /// </summary>
        private FileType fileType;
        /// <summary>
        /// Composition UUID strings of the selected tiles, read from each tile's hidden "dontShow"
        /// label. Being static, it is shared by every instance, and each constructor call replaces
        /// it with an empty list.
        /// </summary>
        public static List<string> _selectedItems { get; set; }


        /// <summary>
        /// Starts with the context menu hidden and the selection empty, and binds the menu's back,
        /// delete, unselect-all and select-all buttons to their methods.
        /// </summary>
        public GridListControl()
        {
            InitializeComponent();
            contextMenu.IsVisible = false;
            _selectedItems = new List<string>();

            Commands.SetTap(back, new Command(execute: () => Back()));
            Commands.SetTap(delete, new Command(execute: async () => await Delete()));
            Commands.SetTap(unselectAll, new Command(execute: () => UnselectSelectAll()));
            Commands.SetTap(selectAll, new Command(execute: () => SelectAll()));

            // Any "commandContext" message sent with a string sender puts the grid into selection
            // mode, so code outside this control can start it.
            MessagingCenter.Subscribe<string>(
           subscriber: "commandContext",
           "commandContext",
            callback: (obj) =>
            {
                ShowContext();
            });
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // A new column count discards every row and tile and rebuilds them from ItemSource.
            if (propertyName == nameof(Columns))
            {
                RebuildColumns();
            }

            if (propertyName == nameof(ItemSource))
            {
                // The grid is rebuilt before the handler is attached, so items already in the
                // collection are drawn once by LoadItems, and only later additions go through
                // ItemSource_CollectionChanged.
                RebuildColumns();

                if (ItemSource != null)
                {
                    // Destroy detaches this handler only from the collection that is bound when
                    // Destroy runs.
                    ItemSource.CollectionChanged += ItemSource_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// Handles one change event by reading only the first new item, so each Add is expected to
        /// carry a single model. A model flagged IsNull is a placeholder for an empty list and
        /// becomes a centred message label. Any other model becomes one tile. Events with no new
        /// items only clear the grid when the collection is empty.
        /// </summary>
        private void ItemSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            if (e.NewItems != null)
            {
                if (e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).IsNull)
                {
                    string text = string.Empty;

                    // For ordinary types, the message uses feminine article words for "Recipe" and
                    // masculine ones otherwise, followed by the display name from ReturnType. The
                    // SharedWithMe list gets a fixed text instead.
                    if ("SharedWithMe" != e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileType)
                    {
                        text = $"Clique no botão adicionar para inserir {(e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileType == "Recipe" ? "uma" : "um")} {(e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileType == "Recipe" ? "nova" : "novo")} {ReturnType(e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileType)}";
                    }
                    else
                    {
                        text = $"Não há compartilhamentos.";
                    }

                    Label label1 = new Label { VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, Text = text, HorizontalTextAlignment = TextAlignment.Center };
                    // The message spans two columns so it is centred across the default two-column
                    // layout.
                    Grid.SetColumnSpan(label1, 2);
                    grid.Children.Add(label1);

                    // The view model belongs to the last page on the main page's navigation stack.
                    // The "as" cast yields null when that page has another view model, and then
                    // the icons are left alone.
                    var obj = ((NavigableElement)Xamarin.Forms.Application.Current.MainPage).Navigation.NavigationStack.LastOrDefault().BindingContext as AttachmentListPageViewModel;
                    if (obj != null)
                    {
                        obj.FirstIconIsVisible = false;
                    }
                }
                else if (e.NewItems.Count > 0)
                {
                    var obj = ((NavigableElement)Xamarin.Forms.Application.Current.MainPage).Navigation.NavigationStack.LastOrDefault().BindingContext as AttachmentListPageViewModel;

                    if (obj != null)
                    {
                        // Shared items leave the page icons as they are. Reports hide the first
                        // icon, and every other type shows it. Both cases enable the second icon.
                        if (FileType.SharedWithMe.ToString() != e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileType)
                        {
                            if (FileType.Report.ToString() == e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileType)
                            {
                                obj.FirstIconIsVisible = false;
                                obj.SecondIconIsEnable = true;
                            }
                            else
                            {
                                obj.FirstIconIsVisible = true;
                                obj.SecondIconIsEnable = true;
                            }
                        }
                    }

                    bool insert = true;

                    var lastRowNumber = 0;

                    if (grid.Children != null)
                    {
                        // The parity of the child count decides placement. With 4 children the
                        // result is 0, so a new row is added and the tile goes in column 0. With 5
                        // it is 1, so the tile fills column 1 of the existing last row.
                        lastRowNumber = grid.Children.Count % 2;
                    }

                    if (lastRowNumber > 0)
                    {
                        insert = false;
                    }

                    if (insert)
                    {
                        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    }

                    // Row count after any insertion, so the tile's row index is lastRow - 1.
                    var lastRow = grid.RowDefinitions.Count();

                    if (insert)
                    {
                        AttachmentGalleryItem tap11 = new AttachmentGalleryItem();

                        // Opening depends on the extension after the last dot, compared
                        // case-sensitively: "photo.JPG" matches no branch, and a tap on it does
                        // nothing. The lambda captures the event args, so it always refers to the
                        // model this tile was built from.
                        Commands.SetTap(tap11.Content.FindByName<Frame>("frame"), new Command(execute: () =>
                        {

                            var viewModel = ((NavigableElement)Xamarin.Forms.Application.Current.MainPage).Navigation.NavigationStack.LastOrDefault().BindingContext as AttachmentListPageViewModel;
                            if (e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileName.Split('.').LastOrDefault() == "jpg" ||
                                e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileName.Split('.').LastOrDefault() == "jpeg" ||
                                e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileName.Split('.').LastOrDefault() == "png" ||
                                e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileName.Split('.').LastOrDefault() == "gif")
                            {
                                // The image viewer receives the file name, remote URI, provider
                                // and composition UUID as navigation parameters.
                                NavigationParameters parameters = new NavigationParameters();
                                parameters.Add("imageName", e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileName.ToString());
                                parameters.Add("imageUri", e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).ImageUri.ToString());
                                parameters.Add("providerName", e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).ProviderName.ToString());
                                parameters.Add("compositionUuid", e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).CompositionUuid.ToString());
                                viewModel._navigationService.NavigateAsync("ViewImage", parameters);
                            }
                            else if (e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileName.Split('.').LastOrDefault() == "pdf")
                            {
                                Images images = new Images();
                                // For PDFs, the document path is resolved by file name through
                                // Images and passed as "SelectedPdf" together with the same fields
                                // the image viewer gets.
                                var path = images.GetDocumentUriByName(e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileName.ToString());
                                NavigationParameters parameters = new NavigationParameters();
                                parameters.Add("SelectedPdf", path);
                                parameters.Add("imageName", e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileName.ToString());
                                parameters.Add("imageUri", e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).ImageUri.ToString());
                                parameters.Add("providerName", e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).ProviderName.ToString());
                                parameters.Add("compositionUuid", e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).CompositionUuid.ToString());
                                viewModel._navigationService.NavigateAsync("PdfViewPage", parameters);
                            }
                            else if (e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileName.Split('.').LastOrDefault() == "doc" ||
                                     e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileName.Split('.').LastOrDefault() == "docx")
                            {
                                // Word documents are opened outside the app through their remote
                                // URI. The current access token key is appended as a query string.
                                Device.OpenUri(new Uri(e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).ImageUri
                                                           .ToString() + $"?accessTokenKey={DalvaRioApplication.AccessTokenToLogin.AccessTokenKey}"));

                            }

                        }));

                        // Tiles in the shared-with-me list get no long tap, so selection and
                        // deletion cannot be started from them.
                        if (FileType.SharedWithMe.ToString() != e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileType)
                        {
                            Commands.SetLongTap(tap11.Content.FindByName<Frame>("frame"), new Command(execute: () => ShowContext()));
                        }

                        // The tile's controls are filled in directly rather than through a binding
                        // context.
                        tap11.Content.FindByName<Image>("imagem").Source = e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).ImageSource;
                        tap11.Content.FindByName<Label>("label").Text = e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).Description;
                        tap11.Content.FindByName<Label>("label").FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
                        tap11.Content.FindByName<Label>("label").FontFamily = Device.RuntimePlatform == Device.iOS ? "Carnas-Regular" : Device.RuntimePlatform == Device.Android ? "Carnas.otf#Carnas-Regular" : "Assets/Fonts/Carnas.otf#Carnas";
                        // The hidden label stores the composition UUID, which ShowContext and
                        // SelectAll later read as the selection key.
                        tap11.Content.FindByName<Label>("dontShow").Text = e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).CompositionUuid.ToString();

                        // The first tile of a new row goes in column 0.
                        grid.Children.Add(tap11, 0, lastRow - 1);
                    }
                    else
                    {
                        // This second-column tile is built like the first-column one. For images,
                        // its tap also calls OpenOnGalleryAsync with the file name and type after
                        // navigating.
                        AttachmentGalleryItem tap11 = new AttachmentGalleryItem();

                        Commands.SetTap(tap11.Content.FindByName<Frame>("frame"), new Command(execute: () =>
                        {
                            var viewModel = ((NavigableElement)Xamarin.Forms.Application.Current.MainPage).Navigation.NavigationStack.LastOrDefault().BindingContext as AttachmentListPageViewModel;
                            if (e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileName.Split('.').LastOrDefault() == "jpg" ||
                                e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileName.Split('.').LastOrDefault() == "jpeg" ||
                                e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileName.Split('.').LastOrDefault() == "png" ||
                                e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileName.Split('.').LastOrDefault() == "gif")
                            {
                                NavigationParameters parameters = new NavigationParameters();
                                parameters.Add("imageName", e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileName.ToString());
                                parameters.Add("imageUri", e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).ImageUri.ToString());
                                parameters.Add("providerName", e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).ProviderName.ToString());
                                parameters.Add("compositionUuid", e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).CompositionUuid.ToString());
                                viewModel._navigationService.NavigateAsync("ViewImage", parameters);
                                DependencyService.Get<IFileService>().OpenOnGalleryAsync(e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileName, e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileType);

                            }
                            else if (e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileName.Split('.').LastOrDefault() == "pdf")
                            {
                                Images images = new Images();
                                var path = images.GetDocumentUriByName(e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileName.ToString());
                                NavigationParameters parameters = new NavigationParameters();
                                parameters.Add("SelectedPdf", path);
                                parameters.Add("imageName", e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileName.ToString());
                                parameters.Add("imageUri", e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).ImageUri.ToString());
                                parameters.Add("providerName", e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).ProviderName.ToString());
                                parameters.Add("compositionUuid", e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).CompositionUuid.ToString());
                                viewModel._navigationService.NavigateAsync("PdfViewPage", parameters);
                            }
                            else if (e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileName.Split('.').LastOrDefault() == "doc" ||
                                     e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileName.Split('.').LastOrDefault() == "docx")
                            {
                                Device.OpenUri(new Uri(e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).ImageUri
                                                           .ToString() + $"?accessTokenKey={DalvaRioApplication.AccessTokenToLogin.AccessTokenKey}"));

                            }
                        }));
                        if (FileType.SharedWithMe.ToString() != e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).FileType)
                        {
                            Commands.SetLongTap(tap11.Content.FindByName<Frame>("frame"), new Command(execute: () => ShowContext()));
                        }
                        tap11.Content.FindByName<Image>("imagem").Source = e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).ImageSource;

                        tap11.Content.FindByName<Label>("label").Text = e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).Description;
                        tap11.Content.FindByName<Label>("label").FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
                        tap11.Content.FindByName<Label>("label").FontFamily = Device.RuntimePlatform == Device.iOS ? "Carnas-Regular" : Device.RuntimePlatform == Device.Android ? "Carnas.otf#Carnas-Regular" : "Assets/Fonts/Carnas.otf#Carnas";
                        tap11.Content.FindByName<Label>("dontShow").Text = e.NewItems.Cast<AttachmentGalleryModel>().ElementAt(0).CompositionUuid.ToString();

                        // Fills column 1 of the row started by the previous tile.
                        grid.Children.Add(tap11, 1, lastRow - 1);
                    }
                }
            }
            else
            {
                // For removals or resets, existing tiles stay in place. Only a collection that has
                // become empty clears every child and row.
                if (ItemSource != null)
                {
                    if (ItemSource.Count == 0)
                    {
                        grid.Children.Clear();
                        grid.RowDefinitions.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Enters selection mode by showing an unselected icon on every tile and replacing each
        /// tile's tap command with a toggle. The tile no longer opens its file until the grid is
        /// rebuilt. Any exception stops the loop, skips showing the context menu and is swallowed.
        /// </summary>
        public void ShowContext()
        {
            try
            {
                foreach (var child in grid.Children)
                {
                    child.FindByName<Image>("icon").Source = ("unselectedIcon");
                    child.FindByName<Image>("icon").IsVisible = true;
                    Commands.SetTap(child.FindByName<Frame>("frame"), new Command(execute: () =>
                    {
                        // Selection state is read back from the string form of the icon's source,
                        // so the icon names act as the toggle flag.
                        if (child.FindByName<Image>("icon").Source.ToString().Contains("unselectedIcon"))
                        {
                            child.FindByName<Image>("icon").Source = ("selectedIcon");
                            // Selecting appends the tile's UUID. Unselecting removes one
                            // occurrence of it.
                            _selectedItems.Add(child.FindByName<Label>("dontShow").Text.ToString());
                        }
                        else
                        {
                            child.FindByName<Image>("icon").Source = ("unselectedIcon");
                            _selectedItems.Remove(child.FindByName<Label>("dontShow").Text.ToString());
                        }
                    }));
                }
                contextMenu.IsVisible = true;
            }
            catch (Exception)
            {
            };
        }

        /// <summary>
        /// Marks every tile selected and appends each UUID without checking the list. A tile chosen
        /// before appears twice after this call.
        /// </summary>
        public void SelectAll()
        {
            foreach (var child in grid.Children)
            {

                child.FindByName<Image>("icon").Source = ("selectedIcon");
                _selectedItems.Add(child.FindByName<Label>("dontShow").Text.ToString());
            }
        }

        /// <summary>
        /// Resets every tile's icon to unselected and empties the selection list.
        /// </summary>
        public void UnselectSelectAll()
        {
            foreach (var child in grid.Children)
            {

                child.FindByName<Image>("icon").Source = ("unselectedIcon");
                _selectedItems.Clear();
            }
        }

        /// <summary>
        /// Leaves selection mode, restores both page icons and asks the page view model to reload
        /// its thumbnails. The tiles are rebuilt through that reload, which brings back their
        /// normal tap behaviour.
        /// </summary>
        public void Back()
        {
            contextMenu.IsVisible = false;
            _selectedItems.Clear();

            var obj = ((NavigableElement)Xamarin.Forms.Application.Current.MainPage).Navigation.NavigationStack.LastOrDefault().BindingContext as AttachmentListPageViewModel;
            if (obj != null)
            {
                obj.FirstIconIsVisible = true;
                obj.SecondIconIsEnable = true;
                obj.LoadOnlyThumbs();
            }
        }
        /// <summary>
        /// With an empty selection nothing happens. After the user confirms, the deletions run on
        /// the main thread and are not awaited, so the returned task completes before the files are
        /// actually removed.
        /// </summary>
        public async Task Delete()
        {
            if (_selectedItems.Any())
            {
                var config = new ConfirmConfig
                {
                    Title = "Atenção",
                    Message = "Você realmente deseja realmente excluir o arquivo?",
                    OkText = "Ok",
                    CancelText = "Cancelar",
                };
                var result = await UserDialogs.Instance.ConfirmAsync(config);
                if (result)
                {
                    var cancelled = false;
                    var errors = 0;
                    int x = 0;
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Cancelling the progress dialog sets the flag checked before each item.
                        // The item in progress still finishes, and the rest are skipped.
                        using (var dlg = UserDialogs.Instance.Progress("Excluindo arquivos", () =>
                        {
                            cancelled = true;
                        }))
                        {
                            // Each success, failure and exception path advances x, so the loop
                            // always ends once every selected UUID has been tried.
                            while (!cancelled && x < _selectedItems.Count)
                            {
                                try
                                {
                                    // Looks up the local attachment record by composition UUID. It
                                    // supplies the type, EHR id, URI and file name the remote and
                                    // local deletes need.
                                    var attachment = await App.Database.GetAttachmentFileByCompositionUuidAsync(_selectedItems[x]);

                                    NavigationParameters param = new NavigationParameters();
                                    // Maps the stored type string to the enum. The navigation
                                    // parameters built here are not passed to any call in this
                                    // method.
                                    if (FileType.Exam.ToString() == attachment.FileType)
                                    {
                                        param.Add("AttachmentType", FileType.Exam);
                                        fileType = FileType.Exam;
                                    }
                                    else if (FileType.Others.ToString() == attachment.FileType)
                                    {
                                        param.Add("AttachmentType", FileType.Others);
                                        fileType = FileType.Others;
                                    }
                                    else if (FileType.Recipe.ToString() == attachment.FileType)
                                    {
                                        param.Add("AttachmentType", FileType.Recipe);
                                        fileType = FileType.Recipe;
                                    }
                                    else if (FileType.SickNote.ToString() == attachment.FileType)
                                    {
                                        param.Add("AttachmentType", FileType.SickNote);
                                        fileType = FileType.SickNote;
                                    }
                                    else if (FileType.Report.ToString() == attachment.FileType)
                                    {
                                        param.Add("AttachmentType", FileType.Report);
                                        fileType = FileType.Report;
                                    }
                                    // Asks the clinical service to delete the composition, using
                                    // the record's composition UUID and EHR id plus the logged-in
                                    // token and user info.
                                    var res = await ClinicalServices.DeleteComposition(attachment.CompositionUuid,
                                        attachment.EhrID, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);

                                    var response = await res.Content.ReadAsStringAsync();

                                    // Only a successful response removes the local files and the
                                    // database row. A failure leaves them in place and counts as
                                    // an error.
                                    if (res.IsSuccessStatusCode)
                                    {
                                        var images = new Images();

                                        if (attachment.FileName.Split('.').LastOrDefault() != "pdf" ||
                                            attachment.FileName.Split('.').LastOrDefault() != "doc" ||
                                            attachment.FileName.Split('.').LastOrDefault() != "docx")
                                        {
                                            try
                                            {
                                                // The thumbnail file is named "thumb_" plus the last
                                                // URI segment. For a URI ending in "/abc" it is
                                                // "thumb_abc". A missing file is ignored so the main
                                                // file and the record are still deleted.
                                                images.DeleteImage("thumb_" + attachment.Uri.Split('/').LastOrDefault());
                                            }
                                            catch (Exception ex)
                                            {

                                            }
                                        }

                                        try
                                        {
                                            // The full file is named by the last URI segment plus
                                            // the original extension. For "/abc" and "scan.pdf" it
                                            // is "abc.pdf".
                                            images.DeleteImage(attachment.Uri.Split('/').LastOrDefault() + "." + attachment.FileName.Split('.').LastOrDefault());
                                        }
                                        catch (Exception ex)
                                        {

                                        }


                                        // The database row is removed last, after both file
                                        // deletions have been tried.
                                        await App.Database.DeleteAttachmentAsync(attachment.Id);

                                        // Progress uses integer division. With 3 selected items
                                        // each step adds 33, so the bar ends at 99. With more than
                                        // 100 items each step adds 0.
                                        dlg.PercentComplete += 100 / _selectedItems.Count;
                                        x++;
                                    }
                                    else
                                    {
                                        dlg.PercentComplete += 100 / _selectedItems.Count;
                                        x++;

                                        errors += 1;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // An exception from the lookup or the service call counts as a
                                    // failed item and moves on to the next one.
                                    x++;
                                    errors += 1;
                                }
                            }
                        }
                        // Once the loop ends or is cancelled, selection mode is closed and the
                        // page reloads the list of the last deleted type. An alert then reports
                        // how many items could not be deleted.
                        contextMenu.IsVisible = false;
                        var obj = ((NavigableElement)Xamarin.Forms.Application.Current.MainPage).Navigation.NavigationStack.LastOrDefault().BindingContext as AttachmentListPageViewModel;
                        if (obj != null)
                        {
                            await obj.LoadDataAsync(fileType, null);
                        }

                        if (errors > 0)
                        {
                            await UserDialogs.Instance.AlertAsync(new AlertConfig
                            {
                                Title = "Atencão",
                                Message = $"{errors.ToString()} arquivos, não puderam ser deletados",
                            });
                        }
                    });

                }
            }
        }

        /// <summary>
        /// Replaces the column definitions with Columns equal star columns, then discards all rows
        /// and tiles. With a null or empty ItemSource, the grid is left empty with no message
        /// label.
        /// </summary>
        public void RebuildColumns()
        {
            grid.ColumnDefinitions = new ColumnDefinitionCollection();

            for (int i = 0; i < Columns; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }

            grid.RowDefinitions = new RowDefinitionCollection();
            grid.Children.Clear();

            if (ItemSource != null && ItemSource.Count > 0)
            {
                LoadItems();
            }
        }

        /// <summary>
        /// Builds every tile in bulk. Items are chunked in pairs, each pair gets an auto-height
        /// row, and each tile takes its model as BindingContext. Unlike the CollectionChanged path,
        /// no tap or long-tap command is attached here.
        /// </summary>
        public void LoadItems()
        {
            var columns = grid.ColumnDefinitions.Count;
            grid.Children.Clear();

            var locations = ItemSource.ToList();

            var locationsPartial = SplitList(locations: locations.ToList());

            foreach (var item in locationsPartial.ToList())
            {
                grid.RowDefinitions.Add(item: new RowDefinition { Height = GridLength.Auto });

                var lastRow = grid.RowDefinitions.Count();

                // The inner bound is both the column count and the chunk size. With Columns set to
                // 3 and chunks of 2, the third column stays empty. With Columns set to 1, the
                // second item of each pair is skipped.
                for (var i = 0; i < columns && i < item.Count; i++)
                {
                    AttachmentGalleryItem attachmentGalleryItem = new AttachmentGalleryItem();
                    attachmentGalleryItem.BindingContext = item[i];

                    grid.Children.Add(attachmentGalleryItem, i, lastRow - 1);
                }
            }
        }

        /// <summary>
        /// Yields consecutive slices of nSize items, with the last slice possibly shorter. Five
        /// items give [0,1], [2,3] and [4]. The source is counted and copied again on every
        /// iteration.
        /// </summary>
        public static IEnumerable<List<AttachmentGalleryModel>> SplitList(IEnumerable<AttachmentGalleryModel> locations, int nSize = 2)
        {
            for (int i = 0; i < locations.Count(); i += nSize)
            {
                yield return locations.ToList().GetRange(i, System.Math.Min(nSize, locations.Count() - i));
            }
        }

        /// <summary>
        /// Maps an attachment type key to the Portuguese display name used in the empty-list
        /// message. Unknown or null keys fall back to the generic attachment name.
        /// </summary>
        public string ReturnType(string _type)
        {
            string type = string.Empty;
            switch (_type)
            {
                case "Exam":
                    type = "Exame";
                    break;
                case "Recipe":
                    type = "Receita";
                    break;
                case "SickNote":
                    type = "Atestado";
                    break;
                case "SharedWithMe":
                    type = "Compartilhados Comigo";
                    break;
                case "Report":
                    type = "Relatório";
                    break;
                default:
                    type = "Anexo";
                    break;
            }

            return type;
        }

        /// <summary>
        /// Unsubscribes from the bound collection when the page is destroyed. ItemSource must be
        /// non-null at this point, or the access throws.
        /// </summary>
        public void Destroy()
        {
            ItemSource.CollectionChanged -= ItemSource_CollectionChanged;
        }
    }
}
