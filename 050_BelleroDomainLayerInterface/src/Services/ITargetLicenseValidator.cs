/*
 * Answers license edition queries and whether a given target type is valid.
 */
namespace Bellero.DomainLayer.Interface.Services
{
    public interface ITargetLicenseValidator
    {
        bool IsExpress();
        bool IsValid(string targetType);
        bool IsProfessional();
    }
}
