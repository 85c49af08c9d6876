/*
 * Builds the customer home page in code. The page's binding context comes from the "Main" property
 * of the "Locator" resource, and the content stack rebinds to its "Customer" property, so every
 * later path resolves against that object. The stack holds cards for the customer, three service
 * values built by CreateServiceFrame, the balance with a pay button, the last bill (shown per
 * IsBillDownload) and consumption (shown per ShowConsume), all wrapped in a ScrollView.
 */
using JimBobBennett.AnimatedProgress;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Views
{
    public partial class CustomerPage : ContentPage
    {
        private static readonly Color PageColor = Color.FromHex("#E4E7E8");
        private static readonly Color AccentColor = Color.FromHex("#008AC2");
        private static readonly Color IconColor = Color.FromHex("#707070");

        /// <summary>
        /// These stay null until InitializeComponent assigns them.
        /// </summary>
        private Label lblBalance;
        private Label lblPayLimit;
        private Label lblBillLastDate;
        private ProgressBar progress;

        private void InitializeComponent()
        {
            var resources = Application.Current.Resources;
            var materialDesign = (string)resources["materialdesign"];
            var cardFont = (string)resources["cardfont"];
            var small = Device.GetNamedSize(NamedSize.Small, typeof(Label));

            SetBinding(BindingContextProperty, new Binding("Main", source: resources["Locator"]));
            Title = "Inicio";
            BackgroundColor = PageColor;

            var content = new StackLayout { BackgroundColor = PageColor };
            content.SetBinding(BindingContextProperty, "Customer");

            // Customer card
            var customerGrid = new Grid
            {
                BackgroundColor = Color.White,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            var customerIcon = new Label
            {
                Margin = new Thickness(16, 0),
                Text = "\uF004",
                TextColor = IconColor,
                FontSize = 24,
                FontFamily = materialDesign,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            customerGrid.Children.Add(customerIcon, 0, 0);
            Grid.SetRowSpan(customerIcon, 2);

            var customerHeader = new Grid { Padding = new Thickness(0, 0, 10, 0) };
            customerHeader.Children.Add(new Label
            {
                Text = "Cliente",
                FontAttributes = FontAttributes.Bold,
                FontSize = small,
                TextColor = AccentColor,
                HorizontalOptions = LayoutOptions.Start
            });
            var customerId = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = small,
                TextColor = AccentColor,
                HorizontalOptions = LayoutOptions.End
            };
            customerId.SetBinding(Label.TextProperty, new Binding("CustomerId", stringFormat: "ID: {0}"));
            customerHeader.Children.Add(customerId);
            customerGrid.Children.Add(customerHeader, 1, 0);

            var customerName = new Label
            {
                FontSize = 16,
                Margin = new Thickness(0, 0, 10, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            customerName.SetBinding(Label.TextProperty, "CustomerName");
            customerGrid.Children.Add(customerName, 1, 1);

            content.Children.Add(new Frame
            {
                HasShadow = false,
                CornerRadius = 5,
                Margin = new Thickness(16, 10, 16, 0),
                Padding = new Thickness(0, 10),
                Content = customerGrid
            });

            // Contracted services
            var servicesHeader = new Grid
            {
                Margin = new Thickness(16, 10, 16, 0),
                Padding = new Thickness(5, 0, 10, 0)
            };
            servicesHeader.Children.Add(new Label
            {
                Text = "Servicios Contratados",
                FontAttributes = FontAttributes.Bold,
                FontSize = small,
                TextColor = IconColor,
                HorizontalOptions = LayoutOptions.Start
            });
            servicesHeader.Children.Add(new Label
            {
                Text = "\uF830",
                TextColor = IconColor,
                FontSize = 16,
                FontFamily = materialDesign,
                HorizontalOptions = LayoutOptions.End
            });
            content.Children.Add(servicesHeader);

            var servicesGrid = new Grid
            {
                Margin = new Thickness(16, 5, 16, 0),
                ColumnSpacing = 10,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            servicesGrid.Children.Add(CreateServiceFrame("InternetService", "Internet"), 0, 0);
            servicesGrid.Children.Add(CreateServiceFrame("VozService", "Telefonía"), 1, 0);
            servicesGrid.Children.Add(CreateServiceFrame("TVServices", "Televisión"), 2, 0);
            content.Children.Add(servicesGrid);

            // Balance card
            var balanceGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            var balanceHeader = new Grid();
            balanceHeader.Children.Add(new Label
            {
                Text = "Balance actual",
                TextColor = Color.White,
                FontSize = 12,
                FontAttributes = FontAttributes.Italic,
                HorizontalOptions = LayoutOptions.Start
            });
            balanceHeader.Children.Add(new Label
            {
                Text = "\uF117",
                TextColor = Color.White,
                FontSize = 16,
                FontFamily = materialDesign,
                HorizontalOptions = LayoutOptions.End
            });
            balanceGrid.Children.Add(balanceHeader, 0, 0);

            lblBalance = new Label
            {
                TextColor = Color.White,
                FontSize = 30,
                FontFamily = cardFont,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start
            };
            lblBalance.SetBinding(Label.TextProperty, new Binding("Balance", BindingMode.TwoWay));
            balanceGrid.Children.Add(lblBalance, 0, 1);

            balanceGrid.Children.Add(new BoxView
            {
                HeightRequest = 1,
                Margin = new Thickness(0, 10),
                BackgroundColor = Color.White,
                Opacity = 0.5,
                HorizontalOptions = LayoutOptions.FillAndExpand
            }, 0, 2);

            var payGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            var payLimitStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center
            };
            payLimitStack.Children.Add(new Label
            {
                Text = "Límite de pago",
                FontSize = 12,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Italic
            });
            lblPayLimit = new Label
            {
                FontSize = 14,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold
            };
            lblPayLimit.SetBinding(Label.TextProperty, "PayLimitDate");
            payLimitStack.Children.Add(lblPayLimit);
            var payLimitDays = new Label
            {
                TextColor = Color.White,
                FontSize = 12
            };
            payLimitDays.SetBinding(Label.TextProperty, new Binding("PayLimitDays", stringFormat: "{0} días restantes"));
            payLimitStack.Children.Add(payLimitDays);
            payGrid.Children.Add(payLimitStack, 1, 0);

            var payButton = new Button
            {
                BackgroundColor = Color.White,
                TextColor = AccentColor,
                Text = "PAGAR",
                FontAttributes = FontAttributes.Bold,
                WidthRequest = 100,
                HeightRequest = 40,
                BorderRadius = 20,
                VerticalOptions = LayoutOptions.Center
            };
            payButton.SetBinding(Button.CommandProperty, "PayCommand");
            payGrid.Children.Add(payButton, 2, 0);
            balanceGrid.Children.Add(payGrid, 0, 3);

            content.Children.Add(new Frame
            {
                BackgroundColor = AccentColor,
                Margin = new Thickness(16, 10, 16, 0),
                Padding = new Thickness(16, 16),
                CornerRadius = 5,
                HasShadow = false,
                Content = balanceGrid
            });

            // Last bill
            var billGrid = new Grid
            {
                Margin = new Thickness(16, 10, 16, 0),
                ColumnSpacing = 10,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            billGrid.SetBinding(IsVisibleProperty, "IsBillDownload");

            var billInfoGrid = new Grid
            {
                Margin = new Thickness(0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            billInfoGrid.Children.Add(new Label
            {
                Text = "\uF219",
                TextColor = IconColor,
                FontSize = 24,
                FontFamily = materialDesign,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(16, 0)
            }, 0, 0);
            var billStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 10)
            };
            billStack.Children.Add(new Label
            {
                Text = "Última Factura",
                FontSize = small,
                FontAttributes = FontAttributes.Bold,
                TextColor = AccentColor
            });
            lblBillLastDate = new Label { FontSize = 16 };
            lblBillLastDate.SetBinding(Label.TextProperty, "BillLastDate");
            billStack.Children.Add(lblBillLastDate);
            billInfoGrid.Children.Add(billStack, 1, 0);

            billGrid.Children.Add(new Frame
            {
                CornerRadius = 5,
                HasShadow = false,
                Padding = new Thickness(0),
                Content = billInfoGrid
            }, 0, 0);

            var downloadFrame = new Frame
            {
                BackgroundColor = AccentColor,
                CornerRadius = 5,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 70,
                HasShadow = false
            };
            var downloadTap = new TapGestureRecognizer();
            downloadTap.SetBinding(TapGestureRecognizer.CommandProperty, "DownloadCommand");
            downloadFrame.GestureRecognizers.Add(downloadTap);
            downloadFrame.Content = new Label
            {
                Text = "\uF1DA",
                FontSize = 24,
                FontFamily = materialDesign,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.White
            };
            billGrid.Children.Add(downloadFrame, 1, 0);
            content.Children.Add(billGrid);

            // Consumption
            var consumeFrame = new Frame
            {
                Margin = new Thickness(16, 10, 16, 16),
                BackgroundColor = Color.White,
                Padding = new Thickness(16, 16),
                HasShadow = false,
                CornerRadius = 5
            };
            consumeFrame.SetBinding(IsVisibleProperty, "ShowConsume");

            var consumeGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            consumeGrid.Children.Add(new Label
            {
                Text = "Consumo individual",
                FontSize = small,
                TextColor = AccentColor,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 0, 5)
            }, 0, 0);
            consumeGrid.Children.Add(new Label
            {
                Text = "\uF29A",
                TextColor = AccentColor,
                FontSize = 16,
                FontFamily = materialDesign,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 0, 5)
            }, 0, 0);
            consumeGrid.Children.Add(new Label
            {
                Text = "Suscripción",
                TextColor = Color.Black,
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 0, 16)
            }, 0, 1);
            var subscriptionId = new Label
            {
                TextColor = Color.Black,
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                Margin = new Thickness(0, 0, 0, 16)
            };
            subscriptionId.SetBinding(Label.TextProperty, new Binding("Subscriptionid", stringFormat: "ID: {0}"));
            consumeGrid.Children.Add(subscriptionId, 0, 1);

            consumeGrid.Children.Add(new Label
            {
                Text = "Recarga aplicada",
                FontSize = small,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.End
            }, 0, 2);
            var rechargeApplied = new Label
            {
                FontSize = small,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End
            };
            rechargeApplied.SetBinding(Label.TextProperty, "RechargeAply");
            consumeGrid.Children.Add(rechargeApplied, 0, 2);

            consumeGrid.Children.Add(new Label
            {
                Text = "Consumido",
                FontSize = small,
                HorizontalOptions = LayoutOptions.Start
            }, 0, 3);
            var consumed = new Label
            {
                FontSize = small,
                FontAttributes = FontAttributes.Bold,
                TextColor = AccentColor,
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End
            };
            consumed.SetBinding(Label.TextProperty, "Consumed");
            consumeGrid.Children.Add(consumed, 0, 3);

            progress = new ProgressBar { Margin = new Thickness(0, 10, 0, 16) };
            progress.SetBinding(AttachedProperties.AnimatedProgressProperty, "StartudProgress");
            progress.SetValue(AttachedProperties.AnimatedProgressAnimationTimeProperty, 1000);
            progress.SetValue(AttachedProperties.AnimatedProgressEasingProperty, "BounceOut");
            consumeGrid.Children.Add(progress, 0, 4);

            var rechargeButton = new Button
            {
                Text = "RECARGAR",
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                BackgroundColor = AccentColor,
                WidthRequest = 150,
                HeightRequest = 40,
                BorderRadius = 20,
                HorizontalOptions = LayoutOptions.Center
            };
            rechargeButton.SetBinding(Button.CommandProperty, "RechargeCommand");
            consumeGrid.Children.Add(rechargeButton, 0, 5);

            consumeFrame.Content = consumeGrid;
            content.Children.Add(consumeFrame);

            Content = new ScrollView { Content = content };
        }

        private static Frame CreateServiceFrame(string valuePath, string caption)
        {
            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            var value = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = AccentColor,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            // The path resolves against the inherited "Customer" context, since the frame sets
            // none of its own.
            value.SetBinding(Label.TextProperty, valuePath);
            // Row 0 is star-sized, so the value takes whatever height the caption's auto row
            // leaves.
            grid.Children.Add(value, 0, 0);
            grid.Children.Add(new Label
            {
                Text = caption,
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Center
            }, 0, 1);

            return new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false,
                Padding = new Thickness(5, 10),
                CornerRadius = 5,
                Content = grid
            };
        }
    }
}
