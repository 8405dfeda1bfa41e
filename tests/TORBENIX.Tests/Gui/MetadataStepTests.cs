/*
 * Exercises the metadata step's jobs without its views. It saves edited metadata with the project
 * and reads it back, and looks up films and series through MovieDatabaseStandIn. It also searches
 * an address where no service answers, and demultiplexes a dropped file into a source of a
 * recording. Each test works in a temporary project folder. The lookup tests first save the
 * service address in the program preferences, then call into the track.
 */
using System;
using System.IO;
using System.Linq;
using StandIns.MovieDatabase;
using TORBENIX.Basics;
using TORBENIX.Conversion;
using TORBENIX.Gui.GuiTemplates;
using TORBENIX.Player;
using TORBENIX.Projects;
using Xunit;

namespace TORBENIX.Tests.Gui
{
    /// <summary>
    /// The metadata step's jobs, through the classes its views call.
    /// </summary>
    public class MetadataStepTests
    {
        /// <summary>
        /// Builds list box data the way the views hold it: each FilterData item gets its text and a
        /// reference to the collection that holds it.
        /// </summary>
        private static ListBoxData List(params string[] texts)
        {
            var data = new ListBoxData();
            foreach (string text in texts)
                data.listItems.Add(new FilterData { text = text, ownerCollection = data.listItems });
            return data;
        }

        [Fact]
        public void EditedMetadataIsSavedWithTheProjectAndReadBack()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectManager.New("P", Project.ProjectType.File);
                var track = ProjectManager.AddVideoTracks(folder.Recording("film.ts")).Single();
                var actors = List("Ann", "Bob");
                // Removing Ann leaves Bob, so the saved actors show that a removal from the list
                // reaches the stored metadata.
                actors.listItems.Remove(actors.listItems[0]);
                track.updateRecordingMetaData("Title", "About it", 16, "", "2", new DateTime(2000, 2, 1), "good", 4,
                    List("Drama"), actors, List("Cid"));
                // Saving and loading again makes the assertions read the metadata from disk, not
                // from the edited track in memory.
                ProjectManager.Save();
                ProjectManager.Load("P");

                var info = ProjectManager.Current.VideoTracks.Single().RecordingMetadata.Info;
                Assert.Equal(new object[] { "Title", "About it", 16, "", "2", new DateTime(2000, 2, 1), "good", 4 },
                    new object[] { info.title, info.description, info.fSK, info.episode, info.season, info.published, info.comment, info.rating });
                // Genres, actors and directors are compared as one sequence: Drama, then Bob, then
                // Cid.
                Assert.Equal(new[] { "Drama", "Bob", "Cid" }, info.genre.Concat(info.actors).Concat(info.directors));
            }
        }

        [Fact]
        public void TheOnlineLookupFindsTheMoviesAndSeriesOfTheServicesFileByName()
        {
            using (var folder = new ProjectFolder())
            {
                string file = Path.Combine(folder.Recordings, "movies.json");
                // Godzilla has an empty release date and Heat has only a title; the lookup is
                // expected to read such entries without failing.
                File.WriteAllText(file, "{\"movie\": [{\"title\": \"The Godfather\", \"overview\": \"A family.\", \"release_date\": \"1972-03-14\", \"vote_average\": 8.7},"
                    + " {\"title\": \"Godzilla\", \"release_date\": \"\"}, {\"title\": \"Heat\"}], \"tv\": [{\"name\": \"The Godfather Saga\"}]}");
                using (var service = new MovieDatabaseStandIn(file))
                {
                    var preferences = new ProgramPreferences();
                    // The lookup takes the service address from the saved preferences, so they are
                    // saved before any search.
                    preferences.MetadataService = service.Url;
                    preferences.Save();
                    ProjectManager.New("P", Project.ProjectType.File);
                    var track = ProjectManager.AddVideoTracks(folder.Recording("godfather.ts")).Single();

                    // With no search text the lookup is expected to find only The Godfather for
                    // the recording godfather.ts. The vote average 8.7 comes back as rating 4, and
                    // the film has no season.
                    track.tmdbLoadMetaData("film");
                    var found = track.AlternativeMetadata.Single().Info;
                    Assert.Equal(new object[] { "The Godfather", "A family.", new DateTime(1972, 3, 14), 4, null },
                        new object[] { found.title, found.description, found.published, found.rating, found.season });

                    // The text GOD is expected to match Godfather and Godzilla whatever the letter
                    // case, and not Heat.
                    track.tmdbLoadMetaData("film", "GOD");
                    Assert.Equal(new[] { "The Godfather", "Godzilla" }, track.AlternativeMetadata.Select(m => m.Info.title));

                    // A series lookup with season 2 and episode 5 is expected to put them into the
                    // found entry as the strings "2" and "5".
                    track.tmdbLoadMetaData("serie", "godfather", 2, 5);
                    found = track.AlternativeMetadata.Single().Info;
                    Assert.Equal(new[] { "The Godfather Saga", "2", "5" }, new[] { found.title, found.season, found.episode });
                }
            }
        }

        [Fact]
        public void AServiceThatCannotBeReachedFindsNothing()
        {
            using (var folder = new ProjectFolder())
            {
                var preferences = new ProgramPreferences();
                // Nothing answers on port 1 of the loopback address; Search is expected to return
                // an empty result instead of throwing.
                preferences.MetadataService = "http://127.0.0.1:1/";
                preferences.Save();
                Assert.Empty(TheMovieDb.Search("film", "Heat", 0, 0));
            }
        }

        [Fact]
        public void ADroppedFileIsDemuxedIntoASourceOfTheRecording()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectManager.New("P", Project.ProjectType.File);
                var track = ProjectManager.AddVideoTracks(folder.Recording("film.ts")).Single();
                string dropped = Path.Combine(folder.Recordings, "extra.mpg");
                // Makes a one-second MPEG program stream holding an MPEG-2 video stream and an MP2
                // audio stream for demux to split.
                Ffmpeg.Run("-f lavfi -i testsrc=duration=1:size=64x48:rate=25 -f lavfi -i sine=duration=1 -c:v mpeg2video -c:a mp2 -f mpeg \"" + dropped + "\"");

                var grabber = new Grabber();
                track.addSource(grabber.demux(dropped));
                // Releases the filters of the grabber's graph once the demux is done.
                GU.DsUtils.FreeAllFilters(grabber.mGraphBuilder);

                var source = track.sources.Single();
                Assert.Equal(dropped, source.fileName);
                // The streams are written to the output folder, named after the dropped file, with
                // the video stream first.
                Assert.Equal(Path.Combine(folder.Output, "extra.m2v"), source.streams[0]);
                Assert.Equal(new[] { ".m2v", ".mp2" }, source.streams.Select(Path.GetExtension));
                Assert.True(source.streams.All(s => new FileInfo(s).Length > 0));
            }
        }
    }
}
