/*
 * An empty view model for a leaderboard view, with no properties or commands of its own.
 */
namespace miniDownloader.ViewModel
{
    public class LeaderboardViewModel : View_Model.ViewModelBase
    {
        public LeaderboardViewModel()
        {
        }
    }
}
