namespace RennoMex.AlsaRa {
  using System.Windows.Forms;

/// <summary>
/// The time-span option control that TimeSpanChangedDelegate hands to its subscribers. Nothing in
/// the program builds or reads one yet, so it holds no members of its own.
/// </summary>
public class CbTimeSpanControl : UserControl {
}

}
