// UIToggle groups (DefineValue.ToggleGroup*).
public enum GroupId
{
    CardSetCreateCountry = 3,
}
