/*
 * Bindable category with a name and a checked flag. Each setter goes through Prism's SetProperty,
 * which raises PropertyChanged only when the new value differs, so bound views refresh only on
 * real changes.
 */
using Prism.Mvvm;

namespace DalvaRio.Models
{
    public class Category : BindableBase
    {
        private string _name;

        /// <summary>
        /// Nome da categoria.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        private bool _isChecked;

        /// <summary>
        /// Caso queira marcar o item.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set { SetProperty(ref _isChecked, value); }
        }

        public Category(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// With this constructor, Name stays null until it is set.
        /// </summary>
        public Category()
        {
        }
    }
}
