using System;
using System.Collections.Generic;
using System.Linq;
using Utilizr.Globalisation;

namespace Utilizr.WPF.Validation
{
    /// <summary>
    /// Outcome of a validation; the messages say what is wrong with the input.
    /// </summary>
    public class ValidationResult
    {
        public bool IsValid { get; set; }

        public ValidationMessages Messages { get; } = new ValidationMessages();

        /// <summary>
        /// A result that is valid only when both are, with the messages of both.
        /// </summary>
        public ValidationResult MergeResult(ValidationResult other)
        {
            var merged = new ValidationResult { IsValid = IsValid && (other?.IsValid ?? true) };
            merged.Messages.AddRange(Messages);
            if (other != null)
                merged.Messages.AddRange(other.Messages);
            return merged;
        }

        /// <summary>
        /// The messages, one a line: what a caller shows for the result.
        /// </summary>
        public override string ToString() => Messages.ToString();
    }

    /// <summary>
    /// Translatable messages; as text they are the current translations, one a line.
    /// </summary>
    public class ValidationMessages : List<ITranslatable>
    {
        public override string ToString()
        {
            return string.Join(Environment.NewLine, this.Where(m => m != null).Select(m => m.Translation));
        }
    }
}
