// Stand-ins for two old APIs the app still calls: FluentValidation 8's ValidatorAttribute (gone
// from FluentValidation after 8.x) and JWT 1.x's JsonWebToken.Decode, which hands on to the
// decoder of the served JWT 9.0.3, so a bad signature throws its SignatureVerificationException.
using System;
using JWT.Algorithms;
using JWT.Serializers;

namespace FluentValidation.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Parameter)]
    public class ValidatorAttribute : Attribute
    {
        public ValidatorAttribute(Type validatorType)
        {
            ValidatorType = validatorType;
        }

        public Type ValidatorType { get; }
    }
}

namespace JWT
{
    public static class JsonWebToken
    {
        public static string Decode(string token, string key, bool verify)
        {
            var serializer = new JsonNetSerializer();
            var decoder = new JwtDecoder(serializer, new JwtValidator(serializer, new UtcDateTimeProvider()), new JwtBase64UrlEncoder(), new HMACSHA256Algorithm());
            return decoder.Decode(token, key, verify);
        }
    }
}
