/*
 * Tracks the position in a list of song names, each played a set number of times. Start may
 * shuffle the list and marks it playing. Each Next call counts one play of the current entry and,
 * once its loop count is reached, moves on, either wrapping to the first entry or flagging the
 * end.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Playlist
{
    int curSongIndex;
    int curLoop;

    bool playlistStarted;
    bool playlistEnded;

    public bool loopPlaylist = true;
    public bool shufflePlaylist = true;

    public List<PlaylistEntry> entrys = new List<PlaylistEntry>();

    public class PlaylistEntry
    {
        public string songName = string.Empty;
        public int loops = 1;
    }

    public void AddEntry(string name, int numOfLoops)
    {
        PlaylistEntry entry = new PlaylistEntry();
        entry.songName = name;
        entry.loops = numOfLoops;
        entrys.Add(entry);
    }

    /// <summary>
    /// Example with loops set to 2 at index 0: the first call sets curLoop to 1 and stays on index
    /// 0. The second reaches 2, resets curLoop to 0 and moves to index 1.
    /// </summary>
    public void Next()
    {
        Debug.Log("Next track!");
        // Shuffle first
        if (shufflePlaylist && (curSongIndex + 1) >= entrys.Count)
            ShufflePlaylist();

        curLoop++;
        int songLoops = entrys[curSongIndex].loops;
        if (curLoop >= songLoops)
        {
            curLoop = 0;
            curSongIndex++;
            // Past the last entry, the index wraps to 0 when looping. Otherwise it stays at Count
            // and PlaylistEnded becomes true.
            if (curSongIndex >= entrys.Count)
            {
                if (loopPlaylist)
                {
                    curSongIndex = 0;
                }
                else
                {
                    playlistEnded = true;
                }
            }
        }
    }

    /// <summary>
    /// Passing false lets the first shuffle accept any order, even one starting with the same song.
    /// </summary>
    public void Start()
    {
        if (shufflePlaylist)
            ShufflePlaylist(false);

        playlistStarted = true;
    }

    /// <summary>
    /// Sets ended as well as stopped, so PlaylistEnded reports true after a manual stop.
    /// </summary>
    public void Stop()
    {
        playlistStarted = false;
        playlistEnded = true;
    }

    /// <summary>
    /// Reshuffles until the first song differs from the previous first one, and a single-entry list
    /// exits after one pass. Reads entrys[0] first, so the list must hold at least one entry.
    /// </summary>
    public void ShufflePlaylist(bool avoidDoubleTracks = true)
    {
        Debug.Log("Shuffle");
        string firstSong = entrys[0].songName;
        do
        {
            GeneralHelper.Shuffle<PlaylistEntry>(entrys);
        }
        while (avoidDoubleTracks && (entrys[0].songName == firstSong) && (entrys.Count > 1));
    }

    public string getCurrentSong()
    {
        return entrys[curSongIndex].songName;
    }

    public bool IsPlaying
    {
        get { return playlistStarted; }
    }

    public bool PlaylistEnded
    {
        get { return playlistEnded; }
    }

    public bool IsEmpty
    {
        get { return entrys.Count == 0; }
    }
}
