// Stands in for Prism.Mvvm.ViewModelLocator (Prism.Forms): the AutowireViewModel attached property that sets a view's BindingContext to its view model.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool?), typeof(ViewModelLocator), null, propertyChanged: OnAutowireViewModelChanged);

        private static readonly Dictionary<Type, Type> _mappings = new Dictionary<Type, Type>();

        /// <summary>
        /// Creates a view model for a view. Set by PrismApplication so view models come from its container with a
        /// navigation service bound to the view; without an application, view models need a parameterless constructor.
        /// </summary>
        internal static Func<BindableObject, Type, object> ViewModelFactory { get; set; }

        public static bool? GetAutowireViewModel(BindableObject bindable)
        {
            return (bool?)bindable.GetValue(AutowireViewModelProperty);
        }

        public static void SetAutowireViewModel(BindableObject bindable, bool? value)
        {
            bindable.SetValue(AutowireViewModelProperty, value);
        }

        /// <summary>Maps a view to its view model explicitly; the last mapping wins.</summary>
        internal static void Register(Type viewType, Type viewModelType)
        {
            lock (_mappings)
            {
                _mappings[viewType] = viewModelType;
            }
        }

        private static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue is bool autowire && autowire)
            {
                Autowire(bindable);
            }
        }

        /// <summary>
        /// The registered view model, else by convention: "X.Views.Name" → "X.ViewModels.NameViewModel"
        /// ("NameModel" when the name ends in "View"), in the view's assembly. Null when there is none.
        /// </summary>
        internal static Type GetViewModelType(Type viewType)
        {
            lock (_mappings)
            {
                if (_mappings.TryGetValue(viewType, out Type mapped))
                {
                    return mapped;
                }
            }
            string viewName = viewType.FullName;
            if (viewName == null)
            {
                return null;
            }
            viewName = viewName.Replace(".Views.", ".ViewModels.");
            string suffix = viewName.EndsWith("View", StringComparison.Ordinal) ? "Model" : "ViewModel";
            return viewType.Assembly.GetType(viewName + suffix, false);
        }

        private static void Autowire(BindableObject view)
        {
            Type viewModelType = GetViewModelType(view.GetType());
            if (viewModelType == null)
            {
                return;
            }
            Func<BindableObject, Type, object> factory = ViewModelFactory;
            view.BindingContext = factory != null ? factory(view, viewModelType) : Activator.CreateInstance(viewModelType);
        }
    }
}
