/*
 * Keeps per-stream lists of locally recorded history tracks and merges them with a server history
 * list into one display list. Local tracks live in a dictionary keyed by stream UID and guarded by
 * a lock on that dictionary, and readers copy a list under the lock before iterating it.
 * GetDisplayList links server items to local tracks by occurrence UID, inserts unmatched local
 * tracks by start time, and then adds date separators. Updates coming from the ripping side are
 * applied to the matching track and reported through the callback given to the constructor.
 */
using AutoRip;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxroVex.AutoRipContext
{
    public class SongHistoryHelper
    {
        //create and send a list of the items
        public static int MAX_SONGS_IN_HISTORY_FOR_CONTEXTMENU = 10;

        Action<HistoryTrack> actionUpdateList = null;
        /// <summary>
        /// Stream UID mapped to that stream's local tracks. All reads and writes of the map and its
        /// lists lock on this object.
        /// </summary>
        Dictionary<string, List<HistoryTrack>> mapAllItems = new Dictionary<string, List<HistoryTrack>>();

        /// <summary>
        /// Server history items. Their Track fields are filled in when GetDisplayList matches them
        /// to local tracks.
        /// </summary>
        List<RTHistoryItem> serverHistoryList;

        public SongHistoryHelper(Action<HistoryTrack> actionUpdateList)
        {
            this.actionUpdateList = actionUpdateList;
        }

        public void SetServerHistoryList(List<RTHistoryItem> lst)
        {
            serverHistoryList = lst;
        }

        public void AddToLocalHistoryist(HistoryTrack historyItem)
        {
            BelsaTra.Utils.Logger.qaRadioLog.InfoFormat("AddToLocalHistoryist streamUID={0},filePath={1}, IsContinousRecording={2}", historyItem.StreamUID, historyItem.FilePath, historyItem.IsContinousRecording);
            List<HistoryTrack> lst = getLocalList(historyItem.StreamUID, false);
            // The list itself is shared, so the add is done under the same lock that readers use
            // when they copy it. The callback runs outside the lock.
            lock (mapAllItems)
            {
                lst.Add(historyItem);
            }
            if (actionUpdateList != null)
            {
                actionUpdateList(historyItem);
            }
        }

        public void AddContinousFileToList(ContinuousTrackEndInfo info)
        {
            HistoryTrack h = new HistoryTrack();
            h.IsContinousRecording = true;
            h.IsSavable = false;
            h.ContinuousInfo = info;

            // A continuous recording is stored as already completed and waiting for save. It is
            // never savable, and it is always inserted as a local item by GetDisplayList.
            h.IsCompleted = true;
            h.StreamUID = info.streamuid;
            h.FilePath = info.filePath;

            h.ItemState = new SolneTor.ManagedItemState();
            h.ItemState.ProcessingState = SolneTor.ProcessingStateType.WaitingForSave;
            h.StartTime = info.startTime;
            // Assumes start and end are in seconds, matching the seconds-based conversions in this
            // class. For example, start 1000 and end 1600 give a length of 600.
            h.Length = (int)(info.endTime - info.startTime);

            AddToLocalHistoryist(h);
        }

        public void HistoryItem_FromPPQStateChanged(HistoryTrack h)
        {
            if (serverHistoryList != null)
            {
                foreach (RTHistoryItem item in serverHistoryList)
                {
                    // Reference equality: only server items already linked to this exact track
                    // object are updated.
                    if (item.Track == h)
                    {
                        item.UpdateState();
                    }
                }
            }
        }

        internal class DateTimeSeparatorIndex
        {
            public DateTime date;
            public int index;

            public DateTimeSeparatorIndex(int index, DateTime dt)
            {
                this.index = index;
                this.date = dt;
            }
        }

        public List<object> GetDisplayList(bool onlyLocal, string streamUID)
        {
            List<object> returnSortedList = new List<object>();

            List<HistoryTrack> lst = getLocalList(streamUID);
            if (lst != null)
            {
                lock (mapAllItems)
                {
                    // Copied under the lock so later iteration is not disturbed by concurrent
                    // adds.
                    lst = new List<HistoryTrack>(lst);
                }
            }

            if (serverHistoryList != null && lst != null)
            {
                //match local items with server items
                lst.ForEach(itm => { itm.HasMatchTrackOnServerList = false; });

                foreach (RTHistoryItem server in serverHistoryList)
                {
                    //match track to historyitem 
                    foreach (HistoryTrack local in lst)
                    {
                        if (LocalHistoryMatchesToServerHistory(local, server))
                        {
                            local.HasMatchTrackOnServerList = true;
                            server.Track = local;
                            break;
                        }
                    }

                    //activate on server only tracks
                    if (server.Track != null && (server.Track.IsSavable || server.Track.IsContinousRecording))
                    {
                        server.SetItemPlayable(true);
                    }
                    else
                    {
                        server.SetItemPlayable(false);
                    }

                    //add to sorted history list
                    if (!onlyLocal)
                    {
                        returnSortedList.Add(server);
                    }
                    else
                    {
                        // In local-only mode, a server item is listed only if it has a local track
                        // that is either completed or both play-only and realigned.
                        if (server.Track != null)
                        {
                            if (server.Track.PlayOnly && server.Track.HasRealignment)
                            {
                                returnSortedList.Add(server);
                            }
                            else if (server.Track.IsCompleted)
                            {
                                returnSortedList.Add(server);
                            }
                        }
                    }
                }
            }

            //add local items without matched items at run time at corect places
            //(continous track is always false for hasmatch)

            if (lst != null)
            {
                foreach (HistoryTrack track in lst)
                {
                    // Evaluated as: not continuous AND (matched OR (not play-only-realigned AND
                    // not completed)). For example, an unmatched completed track passes the check
                    // and is inserted, while an unmatched incomplete track that is not play-only
                    // is skipped. Continuous tracks always pass.
                    if (!track.IsContinousRecording && (track.HasMatchTrackOnServerList || !(track.PlayOnly && track.HasRealignment) && !track.IsCompleted))
                    {
                        continue;//tracks have already been inserted and are not on display
                    }

                    int insertIdx = GetInsertIndexForLocalTrack(returnSortedList, track);
                    if (insertIdx >= 0)
                    {
                        RTHistoryItem artificialHistoryItem = CreateRTHistoryItemForLocalTrack(track, track.IsContinousRecording);
                        if (artificialHistoryItem != null)
                        {
                            returnSortedList.Insert(insertIdx, artificialHistoryItem);
                        }
                    }
                }
            }

            //add separator only for visible items
            List<DateTimeSeparatorIndex> separatorList = GetInsertIndexForDateTimeSeparator(returnSortedList);
            int extraOffset = 0;
            // Separator indices refer to the list before any separator is added, so each one is
            // shifted by the count already inserted. For example, indices 2 and 4 are inserted at
            // 2 and then 5.
            for (int insertAt = 0; insertAt < separatorList.Count; insertAt++)
            {
                DateTimeSeparatorIndex dtInfo = separatorList[insertAt];
                returnSortedList.Insert(dtInfo.index + extraOffset, new RTHistoryItem_DateSeparator(dtInfo.date));
                ++extraOffset;
            }

            return returnSortedList;
        }

        private RTHistoryItem CreateRTHistoryItemForLocalTrack(HistoryTrack localItem, bool isContinuous)
        {
            RTHistoryItem h = new RTHistoryItem();

            h.Track = localItem;
            // StartTime is read as Unix seconds. The 1970 date has unspecified kind, which
            // ToLocalTime treats as UTC before converting to local time.
            h.LocalTime = new DateTime(1970, 1, 1).AddSeconds(localItem.StartTime).ToLocalTime();
            h.Length = TimeSpan.FromSeconds(localItem.Length);

            h.SetItemPlayable(true);

            if (isContinuous)
            {
                if (localItem.ContinuousInfo != null)
                {
                    // Continuous items have no artist or title, so the category and name from
                    // their end info are shown instead.
                    h.Artist = localItem.ContinuousInfo.category;
                    h.Title = localItem.ContinuousInfo.name;
                }
            }
            else
            {
                h.Artist = localItem.Artist;
                h.Title = localItem.Title;
            }

            return h;
        }

        /// <summary>
        /// Requires every entry to be an RTHistoryItem. An item dated today never gets a separator.
        /// The first item gets one if its date is not today, and any later item gets one when its
        /// date differs from the previous item's date.
        /// </summary>
        private List<DateTimeSeparatorIndex> GetInsertIndexForDateTimeSeparator(List<object> guiList)
        {
            List<DateTimeSeparatorIndex> idxList = new List<DateTimeSeparatorIndex>();
            for (int iter = 0; iter < guiList.Count; ++iter)
            {
                RTHistoryItem h = guiList[iter] as RTHistoryItem;
                DateTime dt = new DateTime(h.LocalTime.Year, h.LocalTime.Month, h.LocalTime.Day);

                //add date time separator
                if (DateTime.Today == dt)
                {
                    continue;
                }

                if (iter == 0)
                {
                    idxList.Add(new DateTimeSeparatorIndex(iter, dt));
                    continue;
                }

                RTHistoryItem previousItem = guiList[iter - 1] as RTHistoryItem;
                DateTime previousDt = new DateTime(previousItem.LocalTime.Year, previousItem.LocalTime.Month, previousItem.LocalTime.Day);
                if (previousDt != dt)
                {
                    idxList.Add(new DateTimeSeparatorIndex(iter, dt));
                }
            }

            return idxList;
        }

        /// <summary>
        /// Returns the first position whose item is at or before the track's start time, which
        /// keeps a newest-first list in order. For example, with 10:05, 10:00 and 9:50, a 9:58
        /// track goes to index 2. An empty list gives 0, no earlier item gives the end of the list,
        /// and a null list gives -1.
        /// </summary>
        private int GetInsertIndexForLocalTrack(List<object> guiList, HistoryTrack h)
        {
            if (guiList != null)
            {
                if (guiList.Count == 0)
                {
                    return 0;
                }

                DateTime dt = new DateTime(1970, 1, 1).AddSeconds(h.StartTime).ToLocalTime();
                for (int iter = 0; iter < guiList.Count; ++iter)
                {
                    if (guiList[iter] is RTHistoryItem)
                    {
                        RTHistoryItem item = (RTHistoryItem)guiList[iter];
                        if (item.LocalTime <= dt)
                        {
                            return iter;
                        }
                    }
                }

                return guiList.Count;
            }

            return -1;
        }

        public static bool LocalHistoryMatchesToServerHistory(HistoryTrack local, RTHistoryItem server)
        {
            // An ordinary equality check on occurrence UIDs. Tracks whose occurrence UIDs are both
            // null count as a match.
            return local.TrackOccurrenceUID == server.TrackOccurenceUID;
        }

        public void ReceiveHistorytrackFromPQQ(SolneTor.RippedFileData fileData)
        {
            BelsaTra.Utils.Logger.Instance().WriteLog(BelsaTra.Utils.LogLevels.INFO, "ReceiveHistorytrackFromPQQ:" + fileData.songId);
            List<HistoryTrack> lst = getLocalList(fileData.streamUId, false);
            if (lst != null)
            {
                lock (mapAllItems)
                {
                    lst = new List<HistoryTrack>(lst);
                }
            }

            //get match with guiList

            if (lst != null)
            {
                // Walks a copy taken under the lock. Every local track whose song UID matches the
                // incoming file data is updated and reported.
                foreach (HistoryTrack h in lst)
                {
                    if (h.SongUID == fileData.songId)
                    {
                        h.UpdateAutoRipFileDataFromPPQ(fileData);

                        if (actionUpdateList != null)
                        {
                            actionUpdateList(h);

                        }

                        //update also server items
                        if (serverHistoryList != null)
                        {
                            foreach (RTHistoryItem item in serverHistoryList)
                            {
                                // Again reference equality, so only server items already linked to
                                // this track object are touched.
                                if (item.Track == h)
                                {
                                    item.Track = h;
                                }
                            }
                        }
                    }
                }
            }
        }

        //Local streamUID is always != service streamuid
        public List<HistoryTrack> getLocalList(string streamUID, bool skipContinuous = false)
        {
            List<HistoryTrack> lst = null;

            // A lookup for an unknown UID creates and registers an empty list, so plain reads also
            // add keys. A null UID returns null without touching the map.
            if (streamUID != null)
            {
                lock (mapAllItems)
                {
                    if (mapAllItems.ContainsKey(streamUID))
                    {
                        lst = mapAllItems[streamUID];
                    }
                    else
                    {
                        lst = new List<HistoryTrack>();
                        mapAllItems.Add(streamUID, lst);
                    }
                }
            }

            return lst;
        }

        /// <summary>
        /// True only if the stream has at least one savable local track. The whole key list is
        /// built to answer this.
        /// </summary>
        public bool HasStreamHistory(string streamUID)
        {
            List<String> lst = getServerListWithHistory(false);
            return lst.Contains(streamUID);
        }

        public List<string> getServerListWithHistory(bool listenOnly)
        {
            List<string> lst = new List<string>();
            lock (mapAllItems)
            {
                foreach (var pair in mapAllItems)
                {
                    if (pair.Value.Count > 0)
                    {
                        if (listenOnly)
                        {
                            //checking only listen now
                            if (pair.Value.FirstOrDefault(itm => itm.PlayOnly && itm.IsSavable) != null)
                            {
                                lst.Add(pair.Key);
                            }
                        }
                        else if (pair.Value.FirstOrDefault(itm => itm.IsSavable) != null)
                        {
                            lst.Add(pair.Key);
                        }
                    }
                }
            }

            return lst;
        }
    }
}
