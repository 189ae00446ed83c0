/*
 * Maps a generic three-column query row: text, a numeric key and raw image bytes.
 */
namespace com.pelnedex.crm.domain.metadata
{
    public class ObjectString
    {
        [SQLite.Column("texto")]
        public string texto { get; set; }

        [SQLite.Column("pk")]
        public long pk { get; set; }

        [SQLite.Column("image")]
        public byte[] image { get; set; }
    }
}
