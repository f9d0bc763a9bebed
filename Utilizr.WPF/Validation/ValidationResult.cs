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
