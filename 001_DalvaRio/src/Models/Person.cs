/*
 * Bindable person record. None of its properties calls SetProperty, so assigning a value raises no
 * PropertyChanged, and bound views see changes only when the whole object is replaced.
 */
using System;
using System.Collections.Generic;
using DalvaRio.Service.AsyncOff.Models;
using Prism.Mvvm;
using Xamarin.Forms;

namespace DalvaRio.Models
{
    public class Person : BindableBase
    {
        public Person()
        {
            // Diseases starts as an empty list, so callers can add to it without first checking
            // for null.
            Diseases = new List<string>();
        }
        public int IDUser { get; set; }
        public string UuidPerson { get; set; }
        public ImageSource UserImage { get; set; }
        public string CPF { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Telephone { get; set; }
        public string DDD { get; set; }
        public DateTime BirthDay { get; set; }
        public string Sex { get; set; }
        public string SocialName { get; set; }
        public string Height { get; set; }
        public string Weight { get; set; }
        public List<string> Diseases { get; set; }
        /// <summary>
        /// Nullable, so besides true and false it has a third, unset state.
        /// </summary>
        public bool? Validated { get; set; }
        public bool Selected { get; set; }
        public string BloodType { get; set; }
        public string Ethnicity { get; set; }
    }
}
