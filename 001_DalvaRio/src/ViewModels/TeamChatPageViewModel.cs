/*
 * Holds a support chat as an observable list of messages for the view to render, and seeds it with
 * a sample exchange on construction. SendCommand appends the current Message text as a user
 * message stamped with local time whenever IsValidMessage is true. SendImage names the send
 * button's image, which starts as the disabled one.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DalvaRio.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class TeamChatPageViewModel : ViewModelBase
    {
        #region Propriedades

        /// <summary>
        /// An ObservableCollection, so each Add notifies the bound list, which then shows the new
        /// entry without a reload.
        /// </summary>
        public ObservableCollection<ChatModel> ChatMessages { get; set; }

        private string _sendImage;
        private string _message;
        /// <summary>
        /// Starts true, so sending stays allowed until something sets it to false.
        /// </summary>
        private bool _isValidMessage = true;
        #endregion

        public TeamChatPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            ChatMessages = new ObservableCollection<ChatModel>();
            SendImage = "disabledsend";
            // IsByTeam separates team replies from the user's own messages; the seed is a team
            // greeting, a user complaint about booking, and a team follow-up question.
            ChatMessages.Add(new ChatModel()
            {
                Date = DateTime.Now,
                IsByTeam = true,
                Message = "Bem vindo ao atendimento MySaude´. No que podemos ajudá-lo?"
            });
            ChatMessages.Add(new ChatModel()
            {
                Date = DateTime.Now,
                IsByTeam = false,
                Message = "Estou tendo problemas em agendar uma consulta."
            });
            ChatMessages.Add(new ChatModel()
            {
                Date = DateTime.Now,
                IsByTeam = true,
                Message = "Qual horário e médico você está tentando agendar?"
            });
        }

        #region Commands
        public ICommand SendCommand => new Command(() =>
        {
            if (IsValidMessage)
            {
                // Message is added as it stands, so empty or null text still becomes an entry
                // while IsValidMessage is true.
                ChatMessages.Add(new ChatModel()
                {
                    Date = DateTime.Now,
                    IsByTeam = false,
                    Message = Message
                });
            }
        });
        #endregion

        #region Atributos
        public string SendImage
        {
            get { return _sendImage; }
            set { SetProperty(ref _sendImage, value); }
        }
        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }
        public bool IsValidMessage
        {
            get { return _isValidMessage; }
            set { SetProperty(ref _isValidMessage, value); }
        }

        #endregion
    }
}
