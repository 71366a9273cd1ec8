// Stand-in for the outside library EvveVex.Jwt: token checks handed on to System.IdentityModel.Tokens.Jwt.
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using EvveVex.Domain.Interfaces;
using EvveVex.Jwt.Interfaces;
using Microsoft.IdentityModel.Tokens;

namespace EvveVex.Jwt.Interfaces
{
    /// <summary>
    /// Options of the token validation.
    /// </summary>
    public interface IJwtOptions
    {
        /// <summary>
        /// The HS256 signing key.
        /// </summary>
        string SecretKey { get; }
    }

    /// <summary>
    /// Plain <see cref="IJwtOptions"/>.
    /// </summary>
    public class JwtOptions : IJwtOptions
    {
        public string SecretKey { get; set; } = string.Empty;
    }
}

namespace EvveVex.Jwt.Extensions
{
    /// <summary>
    /// Token checks. A token carries the claims TenantId, GroupId and, where it is bound to an
    /// entity, EntityName.
    /// </summary>
    public static class TokenExtensions
    {
        public const string TenantIdClaim = "TenantId";
        public const string GroupIdClaim = "GroupId";
        public const string EntityNameClaim = "EntityName";

        /// <summary>
        /// True when the token's HS256 signature checks against the key, it has not expired and,
        /// where entityName is not null, it carries that entity name.
        /// </summary>
        public static bool IsValidToken(this string token, IJwtOptions options, string? entityName)
        {
            var principal = Validate(token, options);

            return principal != null && (entityName == null || principal.HasClaim(EntityNameClaim, entityName));
        }

        /// <summary>
        /// The user of a valid token, or null.
        /// </summary>
        public static IUser? GetUser(this string token, IJwtOptions options)
        {
            var principal = Validate(token, options);

            if (principal == null
                || !Guid.TryParse(principal.FindFirst(TenantIdClaim)?.Value, out var tenantId)
                || !Guid.TryParse(principal.FindFirst(GroupIdClaim)?.Value, out var groupId))
                return null;

            return new User(tenantId, groupId);
        }

        private static ClaimsPrincipal? Validate(string token, IJwtOptions options)
        {
            if (string.IsNullOrWhiteSpace(token) || string.IsNullOrEmpty(options?.SecretKey))
                return null;

            var parameters = new TokenValidationParameters
            {
                IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(options.SecretKey)),
                ValidAlgorithms = [SecurityAlgorithms.HmacSha256],
                ValidateIssuer = false,
                ValidateAudience = false,
                ValidateLifetime = true,
                RequireExpirationTime = true,
                ClockSkew = TimeSpan.Zero,
            };

            try
            {
                var handler = new JwtSecurityTokenHandler { MapInboundClaims = false };
                return handler.ValidateToken(token, parameters, out _);
            }
            catch (Exception ex) when (ex is SecurityTokenException or ArgumentException)
            {
                return null;
            }
        }

        private record User(Guid TenantId, Guid GroupId) : IUser;
    }
}
