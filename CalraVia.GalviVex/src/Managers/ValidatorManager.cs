/*
 * DoFormalChecks runs DoFormalCheck on every parameter, then on every grid cell of each dynamic
 * node, and stores the resulting ValidityItem on the entity. DoFormalCheck tries its checks in a
 * fixed order, and the first one that fails decides the message. Result builds the item from that
 * message and, if asked, sets the entity's status. DoRegExpCheckOnly uses the same Result path but
 * skips every other check.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.GalviVex.Localization;
using CalraVia.GalviVex.Model;

namespace CalraVia.GalviVex.Managers
{
    /// <summary>
    /// The formal checks of the values shown: mandatory, type (number, range, date, list entry),
    /// the content's pattern (RegExp, with RegExpMsg as its message) and, for texts, the host's
    /// localization patterns. A hidden value is not checked.
    /// </summary>
    internal static class ValidatorManager
    {
        /// <summary>
        /// A key, not displayed text: Result passes every error through Localize.GetString, and
        /// that includes RegExpMsg.
        /// </summary>
        private const string NotFormallyCorrect = "GalviVex.Validation.NotFormallyCorrect";

        /// <summary>
        /// Checks every parameter and grid cell and keeps the fault found, or null, in it.
        /// </summary>
        internal static void DoFormalChecks(Entities model)
        {
            IEnumerable<ModelEntity> entities = model.GetAllParameters().Cast<ModelEntity>()
                .Concat(model.GetAllDynamicNodes().SelectMany(n => n.GetAllGridCellEntities()));
            foreach (ModelEntity entity in entities)
            {
                ValidityItem item;
                DoFormalCheck(entity, entity.Value, model.LocalizationStrings, out item);
                entity.FormalValidity = item;
            }
        }

        /// <summary>
        /// Whether the value may be given to the entity; item describes the fault, null when there
        /// is none. With setEntityStatus the entity's status follows the result.
        /// </summary>
        internal static bool DoFormalCheck(ModelEntity entity, object value, List<string> localizationStrings, out ValidityItem item, bool setEntityStatus = true)
        {
            // A null value becomes empty text, so it goes through the mandatory test.
            string text = value == null ? string.Empty : value.ToString();
            string error = null;
            if (!entity.Visible)
            {
                // A hidden entity is valid whatever its value, even when it is mandatory and
                // empty; with setEntityStatus its status becomes Ok.
                return Result(entity, null, out item, setEntityStatus);
            }
            if (text.Trim().Length == 0)
            {
                // Text that is only whitespace counts as empty. Unless the entity is mandatory, it
                // passes without any type or pattern check; for example, "  " on a non-mandatory
                // Int is valid.
                error = entity.Mandatory ? NotFormallyCorrect : null;
            }
            else if (!HasType(entity.Content, text))
            {
                // The type test runs before the pattern, so a value of the wrong type gets the
                // generic message, not RegExpMsg.
                error = NotFormallyCorrect;
            }
            else if (!MatchesRegExp(entity, text))
            {
                error = entity.Content.RegExpMsg ?? NotFormallyCorrect;
            }
            else if (localizationStrings != null && IsText(entity.Content.Type) && localizationStrings.Any(pattern => !Regex.IsMatch(text, pattern)))
            {
                // Text must match every localization pattern, and one mismatch fails it. An empty
                // pattern list lets any text pass.
                error = NotFormallyCorrect;
            }
            return Result(entity, error, out item, setEntityStatus);
        }

        /// <summary>
        /// The pattern check alone, e.g. after a rule changed the pattern.
        /// </summary>
        internal static bool DoRegExpCheckOnly(ModelEntity entity, string value, out ValidityItem item, bool setEntityStatus)
        {
            // This skips the visibility, mandatory and type checks, so an empty value fails
            // whenever the pattern needs at least one character.
            string error = MatchesRegExp(entity, value ?? string.Empty) ? null : entity.Content.RegExpMsg ?? NotFormallyCorrect;
            return Result(entity, error, out item, setEntityStatus);
        }

        private static bool Result(ModelEntity entity, string error, out ValidityItem item, bool setEntityStatus)
        {
            // The message reads "description: localized error".
            item = error == null ? null : new ValidityItem(entity.GetAbsolutePath(), string.Format("{0}: {1}", entity.GetDescription(), Localize.GetString(error)));
            if (setEntityStatus)
            {
                entity.ParameterStatus = error == null ? EntityStatus.Ok : EntityStatus.Error;
            }
            return error == null;
        }

        private static bool MatchesRegExp(ModelEntity entity, string text)
        {
            // With no pattern, anything passes. Regex.IsMatch accepts a match anywhere in the text
            // unless the pattern is anchored; for example, "\d" accepts "a1b".
            return string.IsNullOrEmpty(entity.Content.RegExp) || Regex.IsMatch(text, entity.Content.RegExp);
        }

        private static bool IsText(ModelEntityType type)
        {
            return type == ModelEntityType.String || type == ModelEntityType.ResString;
        }

        private static bool HasType(Content content, string text)
        {
            int number;
            double real;
            DateTime date;
            switch (content.Type)
            {
                case ModelEntityType.Int:
                    // Uses the current culture and integer style: a sign and surrounding
                    // whitespace are allowed, but "2.5" fails.
                    return int.TryParse(text, out number);
                case ModelEntityType.Float:
                    // Uses the invariant culture with float style: "1.5e3" passes, "1,5" fails.
                    return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out real);
                case ModelEntityType.Date:
                case ModelEntityType.Time:
                case ModelEntityType.DateTime:
                    // All three date kinds share one parse, so a Date value may also carry a time,
                    // and a Time value a date.
                    return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
                case ModelEntityType.NumericRange:
                    RangeContent range = (RangeContent)content;
                    // Both ends are inclusive: with Min 1 and Max 10, "10" passes, while "11" and
                    // "2.5" fail.
                    return int.TryParse(text, out number) && range.Min <= number && number <= range.Max;
                case ModelEntityType.TrackBar:
                    TrackBarContent trackBar = (TrackBarContent)content;
                    return int.TryParse(text, out number) && trackBar.TrackBarMin <= number && number <= trackBar.TrackBarMax;
                case ModelEntityType.List:
                case ModelEntityType.NumericList:
                case ModelEntityType.TagList:
                    // The text must equal an item's Value exactly, compared case-sensitively; the
                    // displayed text is not considered.
                    return ((ListContent)content).List.Any(li => li.Value == text);
            }
            // Any other type accepts every non-empty text.
            return true;
        }
    }
}
