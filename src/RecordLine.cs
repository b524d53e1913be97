internal sealed class RecordLine {
    public string Code;
    public string Body;
    public string FirstField;
    public string SecondField;
    public string ThirdField;
    public string FourthField;
    public bool IsValid = false;
    public bool HasMinimumLength = true;
    public bool IsFlagged = true;

    /// <summary>
    /// The code is the first three characters of the trimmed line, and the body is the rest. A line
    /// shorter than three characters leaves Code and Body null and IsFlagged at its default of
    /// true.
    /// </summary>
    public RecordLine(string line) {
        line = line.Trim();
        string[] fields;
        if (line.Length < 3) {
            HasMinimumLength = false;
        } else {
            HasMinimumLength = true;
            Code = line.Substring(0, 3).Trim();
            Body = line.Substring(3).Trim();
            IsFlagged = Code.Equals(ResourceStrings.Get(-1918075325))
                || Code.Equals(ResourceStrings.Get(-1918075319))
                || Code.Equals(ResourceStrings.Get(-1918075273));
            // A valid body contains the marker and splits into exactly four ';' fields. For
            // example, "a;b;c;d" is valid and "a;b;c;d;e" is not.
            if (Body.IndexOf(ResourceStrings.Get(-1918075267)) >= 0) {
                fields = Body.Split(';');
                if (fields.Length == 4) {
                    IsValid = true;
                    FirstField = fields[0].Trim();
                    SecondField = fields[1].Trim();
                    ThirdField = fields[2].Trim();
                    FourthField = fields[3].Trim();
                }
            }
        }
    }
}
