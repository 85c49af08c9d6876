/*
 * Builds the registration form in code: converters turn each validation behavior's IsValid into
 * label and image styles, inputs bind to "Registration" under the page's "Main" context from the
 * "Locator" resource, and named elements are then registered.
 */
using AutoServicio.Helpers;
using AutoServicio.Helpers.ExtensionControl;
using AutoServicio.Helpers.ObjectConverter;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Views
{
	public partial class RegistrationPage : ContentPage
	{
        private Switch isCustomer;
        private EmailValidationBehavior emailValidator;
        private Label emailLabel;
        private Image emailSuccessErrorImage;
        private Entry txtFirstname;
        private Entry txtLastname;
        private Picker selectDocumentType;
        private Entry txtDocumentNumber;
        private Entry password;
        private PasswordValidationBehavior passwordvalidate;
        private Image passwordSuccessErrorImage;
        private Entry confirmPassword;
        private ConfirmPasswordBehavior confirmPasswordBehavior;
        private Image passworConfirmdSuccessErrorImage;
        private Button btnRegister;

        /// <summary>
        /// Rows 4–7 hold both the name and the document fields, so the Is… visibility bindings
        /// decide which set shows.
        /// </summary>
        private void InitializeComponent()
        {
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);

            void Register(string name, BindableObject element)
            {
                NameScope.SetNameScope(element, nameScope);
                nameScope.RegisterName(name, element);
            }

            var resources = new ResourceDictionary();
            Resources = resources;

            var errorImageStyle = new Style(typeof(Image));
            errorImageStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 20d });
            errorImageStyle.Setters.Add(new Setter
            {
                Property = Image.SourceProperty,
                Value = new ImageResourceExtension { Source = "AutoServicio.Images.error.png" }.ProvideValue(null)
            });

            var successImageStyle = new Style(typeof(Image));
            successImageStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 20d });
            successImageStyle.Setters.Add(new Setter
            {
                Property = Image.SourceProperty,
                Value = new ImageResourceExtension { Source = "AutoServicio.Images.success.png" }.ProvideValue(null)
            });

            var boolToStyleImage = new BooleanToObjectConverter<Style>
            {
                FalseObject = errorImageStyle,
                TrueObject = successImageStyle,
                NullObject = new Style(typeof(Image))
            };
            resources.Add("boolToStyleImage", boolToStyleImage);

            var baseStyle = new Style(typeof(Label));
            baseStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            baseStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            baseStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Micro, typeof(Label)) });
            baseStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Italic });
            resources.Add("baseStyle", baseStyle);

            var errorColor = Color.FromHex("#FF0033");
            var validColor = Color.FromHex("#4CAF50");

            var emailErrorStyle = new Style(typeof(Label)) { BasedOn = baseStyle };
            emailErrorStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = errorColor });
            emailErrorStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            emailErrorStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = "El correo eléctronico es incorrecto" });

            var boolToStyleEmail = new BooleanToObjectConverter<Style>
            {
                FalseObject = emailErrorStyle,
                TrueObject = new Style(typeof(Label)) { BasedOn = baseStyle },
                NullObject = new Style(typeof(Label)) { BasedOn = baseStyle }
            };
            resources.Add("boolToStyleEmail", boolToStyleEmail);

            var passwordErrorStyle = new Style(typeof(Label)) { BasedOn = baseStyle };
            passwordErrorStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = errorColor });
            passwordErrorStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            passwordErrorStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Debe tener mínimo ocho caracteres, al menos una letra mayúscula, una letra minúscula y un número" });

            var passwordValidStyle = new Style(typeof(Label)) { BasedOn = baseStyle };
            passwordValidStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = validColor });
            passwordValidStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = "" });

            var boolToStylePasswordValidate = new BooleanToObjectConverter<Style>
            {
                FalseObject = passwordErrorStyle,
                TrueObject = passwordValidStyle,
                NullObject = new Style(typeof(Label)) { BasedOn = baseStyle }
            };
            resources.Add("boolToStylePasswordValidate", boolToStylePasswordValidate);

            var confirmErrorStyle = new Style(typeof(Label)) { BasedOn = baseStyle };
            confirmErrorStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = errorColor });
            confirmErrorStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            confirmErrorStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Estimado Cliente, la contraseña y la confirmación de contraseña deben ser iguales" });

            var confirmValidStyle = new Style(typeof(Label)) { BasedOn = baseStyle };
            confirmValidStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = validColor });
            confirmValidStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = "" });

            var boolToStylePasswordConfirmValidate = new BooleanToObjectConverter<Style>
            {
                FalseObject = confirmErrorStyle,
                TrueObject = confirmValidStyle,
                NullObject = new Style(typeof(Label)) { BasedOn = baseStyle }
            };
            resources.Add("boolToStylePasswordConfirmValidate", boolToStylePasswordConfirmValidate);

            BackgroundColor = (Color)Application.Current.Resources["BackgroundColor"];
            SetBinding(BindingContextProperty, new Binding("Main", source: Application.Current.Resources["Locator"]));
            NavigationPage.SetHasNavigationBar(this, false);
            Title = "CREAR CUENTA";
            AutomationProperties.SetName(this, "Regresar");

            var entryAccentColor = (Color)Application.Current.Resources["EntryAccentColor"];

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            for (int row = 0; row < 16; row++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            var customerLabel = new Label
            {
                Text = "Soy cliente Zentel",
                FontSize = 14,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center
            };
            AutomationProperties.SetName(customerLabel, "Soy cliente Zentel");
            isCustomer = new Switch { MinimumHeightRequest = 48 };
            isCustomer.SetBinding(Switch.IsToggledProperty, "IsCustomer", BindingMode.TwoWay);
            var customerLayout = new StackLayout
            {
                Margin = new Thickness(0, 20, 0, 0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Children = { customerLabel, isCustomer }
            };
            grid.Children.Add(customerLayout, 1, 0);

            var emailCaption = new Label { FontSize = 12, TextColor = Color.White, Text = "Correo electrónico" };
            AutomationProperties.SetName(emailCaption, "Etiqueta correo electrónico");
            grid.Children.Add(emailCaption, 1, 1);
            Grid.SetColumnSpan(emailCaption, 2);

            emailValidator = new EmailValidationBehavior();
            var emailEntry = new Entry { FontSize = 16, TextColor = entryAccentColor };
            emailEntry.SetBinding(Entry.TextProperty, "Email", BindingMode.TwoWay);
            AutomationProperties.SetName(emailEntry, "Correo electrónico");
            emailEntry.Behaviors.Add(emailValidator);
            grid.Children.Add(emailEntry, 1, 2);

            emailLabel = new Label();
            emailLabel.SetBinding(VisualElement.StyleProperty, new Binding("IsValid", converter: boolToStyleEmail, source: emailValidator));
            grid.Children.Add(emailLabel, 1, 3);

            emailSuccessErrorImage = new Image();
            emailSuccessErrorImage.SetBinding(VisualElement.StyleProperty, new Binding("IsValid", converter: boolToStyleImage, source: emailValidator));
            grid.Children.Add(emailSuccessErrorImage, 2, 2);

            var firstNameLabel = new Label { FontSize = 12, TextColor = Color.White, Text = "Nombre" };
            firstNameLabel.SetBinding(VisualElement.IsVisibleProperty, "IsFirstName", BindingMode.TwoWay);
            grid.Children.Add(firstNameLabel, 1, 4);

            txtFirstname = new Entry { FontSize = 16, TextColor = entryAccentColor, MinimumHeightRequest = 48 };
            txtFirstname.SetBinding(Entry.TextProperty, "FirstName", BindingMode.TwoWay);
            AutomationProperties.SetName(txtFirstname, "Nombre");
            txtFirstname.SetBinding(VisualElement.IsVisibleProperty, "IsFirstName", BindingMode.TwoWay);
            grid.Children.Add(txtFirstname, 1, 5);

            var lastNameLabel = new Label { FontSize = 12, TextColor = Color.White, Text = "Apellido" };
            lastNameLabel.SetBinding(VisualElement.IsVisibleProperty, "IsLastName", BindingMode.TwoWay);
            grid.Children.Add(lastNameLabel, 1, 6);

            txtLastname = new Entry { FontSize = 16, TextColor = entryAccentColor, MinimumHeightRequest = 48 };
            txtLastname.SetBinding(Entry.TextProperty, "LastName", BindingMode.TwoWay);
            AutomationProperties.SetName(txtLastname, "Apellido");
            txtLastname.SetBinding(VisualElement.IsVisibleProperty, "IsLastName", BindingMode.TwoWay);
            grid.Children.Add(txtLastname, 1, 7);

            var documentTypeLabel = new Label { FontSize = 12, TextColor = Color.White, Text = "Tipo de documento" };
            documentTypeLabel.SetBinding(VisualElement.IsVisibleProperty, "IsDocumentType", BindingMode.TwoWay);
            grid.Children.Add(documentTypeLabel, 1, 4);

            selectDocumentType = new Picker { Title = "Seleccionar tipo de documento", TextColor = entryAccentColor };
            selectDocumentType.SetBinding(Picker.SelectedItemProperty, "DocumentTypeSelect");
            selectDocumentType.SelectedIndex = 1;
            AutomationProperties.SetName(selectDocumentType, "Tipo de documento");
            selectDocumentType.MinimumHeightRequest = 48;
            selectDocumentType.SetBinding(VisualElement.IsVisibleProperty, "IsDocumentType", BindingMode.TwoWay);
            selectDocumentType.Items.Add("1 - Cédula");
            selectDocumentType.Items.Add("2 - Pasaporte");
            selectDocumentType.Items.Add("3 - RNC");
            grid.Children.Add(selectDocumentType, 1, 5);

            var documentNumberLabel = new Label { FontSize = 12, TextColor = Color.White, Text = "Número de documento" };
            documentNumberLabel.SetBinding(VisualElement.IsVisibleProperty, "IsDocumentNumber", BindingMode.TwoWay);
            grid.Children.Add(documentNumberLabel, 1, 6);

            txtDocumentNumber = new Entry { FontSize = 16, TextColor = entryAccentColor, MinimumHeightRequest = 48 };
            txtDocumentNumber.SetBinding(Entry.TextProperty, "DocumentNumber", BindingMode.TwoWay);
            AutomationProperties.SetName(txtDocumentNumber, "Número de documento");
            txtDocumentNumber.SetBinding(VisualElement.IsVisibleProperty, "IsDocumentNumber", BindingMode.TwoWay);
            grid.Children.Add(txtDocumentNumber, 1, 7);

            var passwordLabel = new Label { FontSize = 12, TextColor = Color.White, Text = "Contraseña" };
            grid.Children.Add(passwordLabel, 1, 8);

            passwordvalidate = new PasswordValidationBehavior();
            password = new Entry { IsPassword = true, FontSize = 16, TextColor = entryAccentColor, MinimumHeightRequest = 48 };
            password.SetBinding(Entry.TextProperty, "Password");
            AutomationProperties.SetName(password, "Contraseña");
            password.Behaviors.Add(passwordvalidate);
            grid.Children.Add(password, 1, 9);

            passwordSuccessErrorImage = new Image();
            passwordSuccessErrorImage.SetBinding(VisualElement.StyleProperty, new Binding("IsValid", converter: boolToStyleImage, source: passwordvalidate));
            grid.Children.Add(passwordSuccessErrorImage, 2, 9);

            var passwordMessage = new Label();
            passwordMessage.SetBinding(VisualElement.StyleProperty, new Binding("IsValid", converter: boolToStylePasswordValidate, source: passwordvalidate));
            grid.Children.Add(passwordMessage, 1, 10);

            var confirmPasswordLabel = new Label { FontSize = 12, TextColor = Color.White, Text = "Confirmar contraseña" };
            grid.Children.Add(confirmPasswordLabel, 1, 11);

            confirmPasswordBehavior = new ConfirmPasswordBehavior();
            confirmPassword = new Entry { IsPassword = true, FontSize = 16, TextColor = entryAccentColor, MinimumHeightRequest = 48 };
            confirmPassword.SetBinding(Entry.TextProperty, "ConfirmPassword");
            AutomationProperties.SetName(confirmPassword, "Confirmar contraseña");
            confirmPasswordBehavior.SetBinding(ConfirmPasswordBehavior.CompareToEntryProperty, new Binding(".", source: password));
            confirmPassword.Behaviors.Add(confirmPasswordBehavior);
            grid.Children.Add(confirmPassword, 1, 12);

            var emailMessage = new Label();
            emailMessage.SetBinding(VisualElement.StyleProperty, new Binding("IsValid", converter: boolToStyleEmail, source: emailValidator));
            grid.Children.Add(emailMessage, 1, 3);

            passworConfirmdSuccessErrorImage = new Image();
            passworConfirmdSuccessErrorImage.SetBinding(VisualElement.StyleProperty, new Binding("IsValid", converter: boolToStyleImage, source: confirmPasswordBehavior));
            grid.Children.Add(passworConfirmdSuccessErrorImage, 2, 12);

            var confirmPasswordMessage = new Label();
            confirmPasswordMessage.SetBinding(VisualElement.StyleProperty, new Binding("IsValid", converter: boolToStylePasswordConfirmValidate, source: confirmPasswordBehavior));
            grid.Children.Add(confirmPasswordMessage, 1, 13);

            var termsLabel = new Label
            {
                Text = "Estoy de acuerdo con los Términos y Condiciones",
                FontSize = 12,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center
            };
            AutomationProperties.SetName(termsLabel, "Estoy de acuerdo con los Términos y Condiciones");
            var termsTap = new TapGestureRecognizer();
            termsTap.SetBinding(TapGestureRecognizer.CommandProperty, "TerminosCondicionesCommand");
            termsLabel.GestureRecognizers.Add(termsTap);
            var termsSwitch = new Switch { MinimumHeightRequest = 48 };
            termsSwitch.SetBinding(Switch.IsToggledProperty, "ConfirmConditions", BindingMode.TwoWay);
            var termsLayout = new StackLayout
            {
                Margin = new Thickness(0, 20, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Children = { termsLabel, termsSwitch }
            };
            grid.Children.Add(termsLayout, 1, 14);

            btnRegister = new Button
            {
                WidthRequest = 150,
                HeightRequest = 50,
                BorderRadius = 25,
                Margin = new Thickness(0, 30, 0, 0),
                Text = "CREAR CUENTA",
                TextColor = Color.FromHex("#008AC2"),
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            btnRegister.SetBinding(Button.CommandProperty, "RegisterCommand");
            btnRegister.SetBinding(VisualElement.IsEnabledProperty, "IsEnableButton");
            AutomationProperties.SetName(btnRegister, "Registrar cuenta");
            grid.Children.Add(btnRegister, 1, 15);

            var rootLayout = new StackLayout { Padding = new Thickness(16) };
            rootLayout.SetBinding(BindingContextProperty, "Registration");
            rootLayout.Children.Add(grid);

            Content = new ContentView { Content = new ScrollView { Content = rootLayout } };

            Register("isCustomer", isCustomer);
            Register("emailValidator", emailValidator);
            Register("emailLabel", emailLabel);
            Register("emailSuccessErrorImage", emailSuccessErrorImage);
            Register("txtFirstname", txtFirstname);
            Register("txtLastname", txtLastname);
            Register("selectDocumentType", selectDocumentType);
            Register("txtDocumentNumber", txtDocumentNumber);
            Register("password", password);
            Register("passwordvalidate", passwordvalidate);
            Register("passwordSuccessErrorImage", passwordSuccessErrorImage);
            Register("confirmPassword", confirmPassword);
            Register("confirmPasswordBehavior", confirmPasswordBehavior);
            Register("passworConfirmdSuccessErrorImage", passworConfirmdSuccessErrorImage);
            Register("btnRegister", btnRegister);
        }
    }
}
