/*
 * Resolves a named localization parameter to its current string value.
 */
using UnityEngine;

#pragma warning disable
namespace I2.Loc
{
    public interface ILocalizationParamsManager
    {
        string GetParameterValue(string Param);
    }
}
