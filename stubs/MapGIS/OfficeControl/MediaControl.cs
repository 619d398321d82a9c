// Stand-in for MapGIS: the office media control, a panel holding a media player; it keeps the file it is given and plays nothing.
using System.Windows.Forms;

namespace MapGIS.OfficeControl
{
    /// <summary>媒体播放器：保存要播放的文件</summary>
    public class MediaPlayer
    {
        public string URL { get; set; }
    }

    public class MediaControl : UserControl
    {
        private readonly MediaPlayer m_player = new MediaPlayer();

        public MediaPlayer axWindowsMediaPlayer1
        {
            get { return m_player; }
        }

        public bool enableContextMenu { get; set; }

        /// <summary>清空播放列表</summary>
        public void currentPlaylist_clear()
        {
            m_player.URL = null;
        }
    }
}
