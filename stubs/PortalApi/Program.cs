// Stand-in for the operator's portal (a billing and sign-in service that cannot be had here): a
// plain ASP.NET Core minimal API serving every endpoint the app calls, in the JSON shapes of the
// app's models, over the state in Store. It listens on 127.0.0.1:80; the name portal.example that
// the app fixes is pointed at this machine by a line in /etc/hosts.
using System.Globalization;
using System.Text;
using System.Text.Json;
using JWT.Algorithms;
using JWT.Builder;

namespace PortalApi;

public class Program
{
    // Calls on which the app sends no token, so none is asked.
    static readonly string[] OpenPaths =
    {
        "/api/token", "/api/account/register", "/api/account/forgot-password", "/api/account/resend-password",
        "/api/customer-validate", "/api/billingaccount-download-pdfMobile", "/api/customer-PersonAccCreateOrUpdate",
        "/api/customer-SendConfirmation", "/api/customer-PersonAccountRestart", "/api/customer-PersonAccountCancelation",
    };

    public static void Main(string[] args) => Create(args).Run();

    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
        var app = builder.Build();
        var key = app.Configuration["Jwt:Key"];
        var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
        var random = new Random();
        var gate = new SemaphoreSlim(1, 1);

        app.Use(async (context, next) =>
        {
            if (!OpenPaths.Contains(context.Request.Path.Value, StringComparer.OrdinalIgnoreCase) && !IsAuthorized(context.Request, key))
            {
                context.Response.StatusCode = 401;
                return;
            }
            // Requests are taken one at a time, so the state stays consistent.
            await gate.WaitAsync();
            try
            {
                await next();
            }
            finally
            {
                gate.Release();
            }
        });

        #region Sign-in and account
        app.MapPost("/api/token", (Credentials body) =>
        {
            var user = store.Users.FirstOrDefault(u => Same(u.Email, body.Username) && u.Password == body.Password);
            if (user == null)
            {
                return Results.StatusCode(401);
            }
            var token = JwtBuilder.Create()
                .WithAlgorithm(new HMACSHA256Algorithm())
                .WithSecret(key)
                .AddClaim("exp", DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeSeconds())
                .AddClaim("CustomerId", user.CustomerId)
                .AddClaim("PersonId", user.PersonId)
                .AddClaim("UserId", user.UserId)
                .AddClaim("userName", user.Email)
                .AddClaim("EmailConfirmed", user.EmailConfirmed)
                .AddClaim("CustomerName", user.CustomerName)
                .AddClaim("Phone", user.Phone)
                .Encode();
            return Results.Json(new { token });
        });

        app.MapPost("/api/account/register", (Register body) =>
        {
            if (store.Users.Any(u => Same(u.Email, body.Email)))
            {
                return Refuse("No se pudo crear la cuenta.", "El correo electrónico ya está registrado.");
            }
            var customer = body.IsCustomer ? store.Customers.FirstOrDefault(c => c.DocumentNumber == body.DocumentNumber && c.DocumentType == body.DocumentType) : null;
            if (body.IsCustomer && customer == null)
            {
                return Refuse("No se pudo crear la cuenta.", "El documento ingresado no pertenece a un cliente.");
            }
            var user = new User
            {
                Email = body.Email,
                Password = body.Password,
                EmailConfirmed = false,
                UserId = Guid.NewGuid().ToString(),
                CustomerId = customer?.CustomerId ?? 0,
                PersonId = customer?.PersonId ?? 0,
                CustomerName = customer != null ? $"{customer.Names} {customer.Lastnames}" : $"{body.Firstname} {body.Lastname}",
                Phone = customer?.Phones.FirstOrDefault()?.PhoneNumber,
            };
            store.Users.Add(user);
            Console.WriteLine($"Correo de confirmación enviado a {user.Email}.");
            return Done("Su cuenta ha sido creada. Favor de confirmarla con el correo que le hemos enviado.");
        });

        app.MapPost("/api/account/forgot-password", (EmailBody body) =>
        {
            var user = store.Users.FirstOrDefault(u => Same(u.Email, body.Email));
            if (user == null)
            {
                return Text(false, "El correo electrónico ingresado no está registrado.");
            }
            Console.WriteLine($"Correo para restablecer la contraseña enviado a {user.Email}.");
            return Text(true, "Le hemos enviado un correo para restablecer su contraseña.");
        });

        app.MapPost("/api/account/resend-password", (EmailBody body) =>
        {
            var user = store.Users.FirstOrDefault(u => Same(u.Email, body.Email));
            if (user == null)
            {
                return Text(false, "El correo electrónico ingresado no está registrado.");
            }
            if (user.EmailConfirmed)
            {
                return Text(false, "La cuenta ya ha sido confirmada.");
            }
            Console.WriteLine($"Correo de confirmación reenviado a {user.Email}.");
            return Text(true, "Le hemos reenviado el correo de confirmación.");
        });

        app.MapPost("/api/account/change-password", (ChangePassword body) =>
        {
            var user = store.Users.FirstOrDefault(u => u.UserId == body.Id);
            if (user == null || user.Password != body.OldPassword)
            {
                return Refuse("No se pudo cambiar la contraseña.", "La contraseña actual es incorrecta.");
            }
            user.Password = body.NewPassword;
            return Text(true, "Su contraseña ha sido cambiada exitosamente.");
        });

        app.MapPost("/api/account/change-phone", (ChangeEmailPhone body) =>
        {
            var user = store.Users.FirstOrDefault(u => u.UserId == body.UserId);
            if (user == null || body.PhoneNumber?.Length != 10 || !body.PhoneNumber.All(char.IsDigit))
            {
                return Refuse("No se pudo cambiar el teléfono.", "El número de teléfono no es válido.");
            }
            user.Phone = body.PhoneNumber;
            return Done("El teléfono de la cuenta ha sido cambiado.");
        });
        #endregion

        #region Customer
        app.MapGet("/api/customer-Info", (HttpRequest request) =>
        {
            var customer = store.Customers.FirstOrDefault(c => c.CustomerId == Query(request, "customerid"));
            return Data(customer == null ? null : new
            {
                customer.CustomerId,
                customer.PersonId,
                customer.Names,
                customer.Lastnames,
                Status = true,
                customer.PersonType,
                customer.DateOfBirth,
            });
        });

        app.MapGet("/api/customer-validate", (HttpRequest request) =>
        {
            var customer = store.Customers.FirstOrDefault(c => c.DocumentNumber == request.Query["documentNumber"] && c.DocumentType == Query(request, "documentType"));
            return Data(customer == null ? null : new
            {
                customer.CustomerId,
                customer.PersonId,
                Customername = $"{customer.Names} {customer.Lastnames}",
                customer.PersonTypeId,
                Enumname = customer.PersonType,
            });
        });

        app.MapGet("/api/customer-QuantitySubByServices", (HttpRequest request) =>
            Data(store.Customers.FirstOrDefault(c => c.CustomerId == Query(request, "customerid"))?.Services ?? new List<ContractedService>()));

        app.MapPost("/api/customer-PersonPhoneAdd", (ChangeEmailPhone body) =>
        {
            var customer = store.Customers.FirstOrDefault(c => c.PersonId == body.PersonId);
            if (customer == null)
            {
                return Refuse("No se pudo agregar el teléfono.", "La persona no existe.");
            }
            customer.Phones.Insert(0, new Phone { PhoneNumber = body.PhoneNumber, EnumPhoneType = body.EnumPhoneType });
            return Done("Su número de teléfono ha sido agregado satisfactoriamente.");
        });

        app.MapGet("/api/customer-NewProducts", () => Data(store.NewProducts));

        app.MapGet("/api/customer-Bank", () => Data(store.Banks));
        #endregion

        #region Billing accounts and bills
        app.MapGet("/api/billingaccount-getlistbillingaccounts", (HttpRequest request) =>
            Data(store.BillingAccounts.Where(a => a.CustomerId == Query(request, "customerid")).ToList()));

        app.MapGet("/api/billingaccount-getbillingaccounts", (HttpRequest request) =>
            Data(store.BillingAccounts.Where(a => a.CustomerId == Query(request, "customerid") && a.BillingAccountId == Query(request, "BillingAccountid")).ToList()));

        app.MapGet("/api/billingaccount-verify-pdf", (HttpRequest request) => Data(store.FileRecords.Contains(Query(request, "FilerecordId"))));

        app.MapGet("/api/billingaccount-download-pdfMobile", (HttpRequest request) =>
        {
            var fileRecordId = Query(request, "FileRecordId");
            var account = store.BillingAccounts.FirstOrDefault(a => a.Bills.Any(b => b.FileRecordId == fileRecordId));
            if (account == null || !store.FileRecords.Contains(fileRecordId))
            {
                return Results.NotFound();
            }
            var bill = account.Bills.First(b => b.FileRecordId == fileRecordId);
            var pdf = Pdf(
                $"Factura {bill.BillNumber}  NCF {bill.NCF}",
                $"Cuenta {account.BillingAccountId} - {account.BillingAccountDesc}",
                $"Fecha {bill.BillDate:dd/MM/yyyy}  Limite de pago {bill.BillLimitPaymentDate:dd/MM/yyyy}",
                $"Total {account.SymbolicRepresentation.Trim()} {bill.Total.ToString("N2", CultureInfo.InvariantCulture)}");
            return Results.File(pdf, "application/pdf", $"{request.Query["FileName"]}.pdf");
        });

        app.MapPost("/api/billingaccount-SendEmailChangeProcess", (ChangeEmailPhone body) =>
        {
            var account = store.BillingAccounts.FirstOrDefault(a => a.BillingAccountId == body.BillingAccountId);
            if (account == null)
            {
                return Refuse("No se pudo cambiar el correo.", "La cuenta de facturación no existe.");
            }
            account.PersonEmailDesc = body.EmailDesc;
            return Done("El correo electrónico de la factura ha sido cambiado.");
        });

        app.MapPost("/api/billingaccount-PaymentProcess", (Payment body) =>
        {
            var account = store.BillingAccounts.FirstOrDefault(a => a.BillingAccountId == body.BillingAccountId && a.CustomerId == body.CustomerId);
            var card = store.Cards.FirstOrDefault(c => c.PersonAccountId == body.PersonAccountId);
            if (account == null || card == null || card.EnumName != "Validated")
            {
                return Done("El pago fue rechazado: la cuenta o la tarjeta no son válidas.", false);
            }
            if (body.Amount <= 0 || body.Amount > account.Balance)
            {
                return Done("El pago fue rechazado: el monto excede el balance de la cuenta.", false);
            }
            account.Balance -= body.Amount;
            account.Overdue = Math.Max(0, account.Overdue - body.Amount);
            var code = random.Next(100000, 999999).ToString();
            return Done($"Su pago fue realizado con éxito. Número de autorización {code}.", true, code);
        });
        #endregion

        #region Subscriptions and recharges
        app.MapGet("/api/subscription-subscriptionlist", (HttpRequest request) =>
            Data(store.Subscriptions
                .Where(s => s.BillingAccountId == Query(request, "Billingaccountid") && store.BillingAccounts.Any(a => a.BillingAccountId == s.BillingAccountId && a.CustomerId == Query(request, "customerid")))
                .Select(s => new { s.SubscriptionId, s.NickName, s.Customer, s.ServiceDesc, s.SIBillingTypeEnum, s.BillingTypeDesc })
                .ToList()));

        app.MapGet("/api/subscription-datausage", (HttpRequest request) =>
        {
            var subscription = store.Subscriptions.FirstOrDefault(s => s.SubscriptionId == Query(request, "SubscriptionId"));
            return Data(subscription == null ? null : new { subscription.DataUseActive, subscription.ChargeInPending });
        });

        app.MapGet("/api/subscription-AvailableRechargesToBuy", (HttpRequest request) =>
        {
            var subscription = store.Subscriptions.FirstOrDefault(s => s.SubscriptionId == Query(request, "SubscriptionId"));
            return Data(store.RechargeItems.Where(r => subscription?.AvailableRecharges.Contains(r.SalesItemId) == true)
                .Select(r => new { r.SalesItemId, r.ShortName, r.Description, r.SITotalWTax })
                .ToList());
        });

        // A completed sale is answered with Success false and its authorization code; a refused one
        // with no code and the reason, as the app reads them.
        app.MapPost("/api/subscription-ExecuteRechargeSales", (RechargeSale body) =>
        {
            var subscription = store.Subscriptions.FirstOrDefault(s => s.SubscriptionId == body.SubscriptionId);
            var item = store.RechargeItems.FirstOrDefault(r => r.SalesItemId == body.SalesItemId);
            var card = store.Cards.FirstOrDefault(c => c.PersonAccountId == body.PersonAccountId);
            if (subscription == null || item == null || !subscription.AvailableRecharges.Contains(item.SalesItemId))
            {
                return Done("no pudo realizarse: la recarga no está disponible para la suscripción.", false);
            }
            if (card == null || card.EnumName != "Validated" || body.Quantity < 1)
            {
                return Done("no pudo realizarse: la tarjeta no está validada.", false);
            }
            // The card is charged the sale's total, which must be the price of the units bought.
            if (body.Total != item.SITotalWTax * body.Quantity)
            {
                return Done("no pudo realizarse: el total no corresponde a la cantidad.", false);
            }
            var volume = item.VolumeGb * body.Quantity;
            var now = DateTime.Now;
            subscription.ChargeInPending.Add(new DataUse
            {
                SalesItemId = item.SalesItemId,
                SalesItemDesc = item.Description,
                PlanVolumenString = $"{volume} GB",
                PlanAvilableTotal = volume,
                PlanAvilableTotalString = $"{volume} GB",
                PlanVolumen = volume,
                CreateDate = now,
                ActivatedDate = now,
                ExpirationDate = now.AddDays(item.ValidDays),
            });
            return Done("Recarga realizada.", false, random.Next(100000, 999999).ToString());
        });
        #endregion

        #region Cards
        app.MapGet("/api/customer-PersonAccounts", (HttpRequest request) =>
            Data(store.Cards.Where(c => c.PersonId == Query(request, "personId")).Select(c => new
            {
                c.PersonAccountId,
                c.PersonId,
                c.NickName,
                c.EnumName,
                PersonAccountStatus = StatusText(c.EnumName),
                c.BankId,
                c.ExpMonth,
                c.CredicardType,
                c.ExpYear,
                LastDigits = c.AccountNumber.Substring(c.AccountNumber.Length - 4),
            }).ToList()));

        app.MapPost("/api/customer-PersonAccCreateOrUpdate", (CardBody body) =>
        {
            if (body.PersonAccountId == 0)
            {
                if (body.PersonId == 0 || body.PlainTextAccountNumber?.Length != 16 || !body.PlainTextAccountNumber.All(char.IsDigit) || store.Banks.All(b => b.BankId != body.BankId))
                {
                    return Refuse("No se pudo registrar la tarjeta.", "Los datos de la tarjeta no son válidos.");
                }
                var card = new Card
                {
                    PersonAccountId = store.Cards.Max(c => c.PersonAccountId) + 1,
                    PersonId = body.PersonId,
                    NickName = body.NickName,
                    EnumName = "Created",
                    BankId = body.BankId,
                    CredicardType = body.PlainTextAccountNumber[0] == '4' ? "Visa" : body.PlainTextAccountNumber[0] == '5' ? "MasterCard" : "Otra",
                    ExpMonth = body.ExpMonth,
                    ExpYear = body.ExpYear,
                    AccountNumber = body.PlainTextAccountNumber,
                    SecurityCode = body.SecurityCode,
                };
                store.Cards.Add(card);
                return Done("Su tarjeta ha sido registrada.", true, null, card.PersonAccountId);
            }
            var existing = store.Cards.FirstOrDefault(c => c.PersonAccountId == body.PersonAccountId);
            if (existing == null)
            {
                return Done("La tarjeta no existe.", false);
            }
            existing.NickName = body.NickName;
            existing.SecurityCode = body.SecurityCode;
            existing.ExpMonth = body.ExpMonth;
            existing.ExpYear = body.ExpYear;
            return Done("Su tarjeta ha sido actualizada.", true, null, existing.PersonAccountId);
        });

        app.MapPost("/api/customer-SendConfirmation", (CardBody body) =>
        {
            var card = store.Cards.FirstOrDefault(c => c.PersonAccountId == body.PersonAccountId);
            if (card == null || card.EnumName != "Created")
            {
                return Done("No se pudo enviar el código: la tarjeta no está en estado creada.", false);
            }
            card.EnumName = "PendingValidation";
            card.ValCode = random.Next(100000, 999999);
            card.AppNumber = random.Next(100000, 999999);
            Console.WriteLine($"Códigos de la tarjeta {card.PersonAccountId}: validación {card.ValCode}, autorización {card.AppNumber}.");
            return Done("Le hemos enviado el código de validación de su tarjeta.", true, null, card.PersonAccountId);
        });

        app.MapPost("/api/customer-ValidateCode", (CardBody body) =>
        {
            var card = store.Cards.FirstOrDefault(c => c.PersonAccountId == body.PersonAccountId);
            if (card == null || card.EnumName != "PendingValidation" || card.ValCode != body.ValCode || card.AppNumber != body.AppNumber)
            {
                return Done("los códigos ingresados no son válidos.", false);
            }
            card.EnumName = "Validated";
            return Done("su tarjeta ha sido validada.", true, null, card.PersonAccountId);
        });

        app.MapPost("/api/customer-PersonAccountRestart", (CardBody body) =>
        {
            var card = store.Cards.FirstOrDefault(c => c.PersonAccountId == body.PersonAccountId);
            if (card == null || card.EnumName != "Cancelled")
            {
                return Done("Solo una tarjeta cancelada puede reiniciarse.", false);
            }
            card.EnumName = "Created";
            return Done("Su tarjeta ha sido reiniciada.", true, null, card.PersonAccountId);
        });

        app.MapPost("/api/customer-PersonAccountCancelation", (CardBody body) =>
        {
            var card = store.Cards.FirstOrDefault(c => c.PersonAccountId == body.PersonAccountId);
            if (card == null || card.EnumName == "Cancelled")
            {
                return Done("La tarjeta ya está cancelada.", false);
            }
            card.EnumName = "Cancelled";
            return Done("Su tarjeta ha sido cancelada.", true, null, card.PersonAccountId);
        });
        #endregion

        return app;
    }

    static bool IsAuthorized(HttpRequest request, string key)
    {
        var header = request.Headers.Authorization.ToString();
        var space = header.IndexOf(' ');
        if (space < 0)
        {
            return false;
        }
        try
        {
            JwtBuilder.Create().WithAlgorithm(new HMACSHA256Algorithm()).WithSecret(key).MustVerifySignature().Decode(header.Substring(space + 1));
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

    static int Query(HttpRequest request, string name) => int.TryParse(request.Query[name], out var value) ? value : -1;

    static string StatusText(string enumName) => enumName switch
    {
        "Created" => "Creada",
        "PendingValidation" => "Pendiente",
        "Validated" => "Validada",
        _ => "Cancelada",
    };

    static IResult Data(object data) => Results.Json(new { Success = true, Data = data, Errors = new List<string>() });

    static IResult Text(bool success, string text) => Results.Json(new { Success = success, Data = text });

    static IResult Done(string message, bool success = true, string authorizationCode = null, int personAccountId = 0) =>
        Results.Json(new { Success = true, Data = new { Message = message, Success = success, PersonAccountId = personAccountId, AuthorizationCode = authorizationCode } });

    static IResult Refuse(string message, params string[] errors) =>
        Results.Json(new { Message = message, Errors = errors }, statusCode: 400);

    // A one-page PDF with a line of text for each of the given lines.
    static byte[] Pdf(params string[] lines)
    {
        var text = new StringBuilder("BT /F1 14 Tf 50 780 Td 20 TL");
        foreach (var line in lines)
        {
            text.Append(" (").Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") ' ");
        }
        text.Append(" ET");
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 842] /Resources << /Font << /F1 5 0 R >> >> /Contents 4 0 R >>",
            $"<< /Length {text.Length} >>\nstream\n{text}\nendstream",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var offset in offsets)
        {
            pdf.Append($"{offset:D10} 00000 n \n");
        }
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.Latin1.GetBytes(pdf.ToString());
    }
}

public record Credentials(string Username, string Password);

public record EmailBody(string Email);

public record Register(string Email, string Password, string Firstname, string Lastname, string DocumentNumber, byte DocumentType, bool IsCustomer);

public record ChangePassword(string Id, string OldPassword, string NewPassword);

public record ChangeEmailPhone(int BillingAccountId, int PersonId, string EmailDesc, string PhoneNumber, string EnumPhoneType, string UserId);

public record Payment(decimal Amount, int BillingAccountId, int CustomerId, int PersonAccountId);

public record RechargeSale(int SalesItemId, int SubscriptionId, int PersonAccountId, int Quantity, decimal Total);

public record CardBody(int PersonAccountId, int PersonId, string NickName, short BankId, string PlainTextAccountNumber, string SecurityCode, byte ExpMonth, short ExpYear, int ValCode, int AppNumber);
