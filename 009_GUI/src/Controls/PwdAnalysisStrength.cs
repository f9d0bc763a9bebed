/*
 * Declares six password strength levels, numbered in declaration order from NotAnalysed (0) to
 * Strong (5).
 */
namespace GUI.Controls
{
    public enum PwdAnalysisStrength { NotAnalysed, Severe, Weak, Moderate, Good, Strong }
}
