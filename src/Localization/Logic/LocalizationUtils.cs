/*
 * Extension that returns an empty string for a null LocalizedString and otherwise fetches its
 * localized text synchronously.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace ElleLia.Core.Localization.Logic
{
   public static class LocalizationUtils
   {
      public static string GetLocalizedStringImmediateSafe(this LocalizedString localizedStringReference)
      {
         if (localizedStringReference == null)
         {
            return  String.Empty;
         }
         
         return localizedStringReference.GetLocalizedString();
      }
   }
}
