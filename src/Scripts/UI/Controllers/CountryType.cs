// The four countries (DefineValue.Wei/Shu/Wu/Qun, Prop.GetCountryName).
public enum CountryType
{
    Wei = 1,
    Shu = 2,
    Wu = 3,
    Qun = 4,
}
