namespace AutoServicio.ViewModels
{
    /// <summary>
    /// The profile of a signed-up user who is not yet a customer, as the token gives it.
    /// </summary>
    public class PerfilNewCustomerViewModel : BaseViewModel
    {
        #region Properties
        public string FullName { get; set; }

        public string Email { get; set; }
        #endregion

        #region Constructors
        public PerfilNewCustomerViewModel()
        {
            var token = MainViewModel.GetInstance().Token;
            this.FullName = token.CustomerName;
            this.Email = token.UserName;
        }
        #endregion
    }
}
