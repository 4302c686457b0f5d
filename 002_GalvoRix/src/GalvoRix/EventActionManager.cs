/*
 * Plays alert.wav from the application's startup folder in a loop, and stops it. A flag checked
 * under one lock makes repeated start or stop calls from any thread do nothing until the state
 * changes.
 */
using System;
using System.IO;
using System.Media;
using System.Windows.Forms;
using MelveTix;

namespace GalvoRix {
    public class EventActionManager {
        public static String ALERT_SOUND_FILE_NAME = "alert.wav";

        private SoundPlayer m_soundPlayer = new SoundPlayer(Application.StartupPath + Path.DirectorySeparatorChar + ALERT_SOUND_FILE_NAME);
        private bool m_isPlaying;

        private readonly object m_lock = new object();

        public void PlayAlertSound() {
            lock (m_lock) {
                // The sound is already looping, so the call does nothing.
                if (m_isPlaying) {
                    return;
                }
                m_isPlaying = true;
                AsyncLogWriter.logMessage(this, "Start alert sound");
                try {
                    m_soundPlayer.PlayLooping();
                }
                catch (Exception ex) {
                    // The flag is cleared on failure, for example a missing file, so a later call
                    // tries again.
                    m_isPlaying = false;
                    AsyncLogWriter.logCatch(this, ex);
                }
            }
        }

        public void StopAlertSound() {
            lock (m_lock) {
                if (!m_isPlaying) {
                    return;
                }
                m_isPlaying = false;
                AsyncLogWriter.logMessage(this, "Stop alert sound");
                m_soundPlayer.Stop();
            }
        }
    }
}
