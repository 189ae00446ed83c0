/*
 * Keeps two per-user ids, idTipoViagem and idTipoPavimentacao, in a small XML file in the app's
 * local storage and mirrors them in propertiesUsuarioTag. Constructing the shared instance starts
 * loadXML on a background task without waiting, so the tag can still be null right after
 * getInstance returns. The load writes a default file when none exists, otherwise parses it,
 * treating the text null as an unset id. atualizaArquivoProperties writes the current tag values
 * back over the file, so callers change the tag and then call it to persist.
 */
using PCLStorage;
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using com.pelnedex.crm.domain.propertiesusuariotag;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    public class DCPropertiesUsuario
    {
        private string _properties = "propertiesUsuario.xml";
        /// <summary>
        /// Null until the background load reaches its first assignment; both ids in it are
        /// nullable, null meaning no value chosen.
        /// </summary>
        public PropertiesUsuarioTag propertiesUsuarioTag;

        private static DCPropertiesUsuario me;

        /// <summary>
        /// Field initializers run before the constructor body, so MobileContext must already supply
        /// a file system when the first instance is built.
        /// </summary>
        private IFileSystem fileSystem = MobileContext.Instance.getFileSystem();

        private readonly IFolder rootFolder;

        public DCPropertiesUsuario()
        {
            rootFolder = fileSystem.LocalStorage;

            // The task is not kept or awaited, so an exception from loadXML does not reach the
            // code that built the instance.
            System.Threading.Tasks.Task.Run(async () =>
            {
                await loadXML();
            });
        }

        public static DCPropertiesUsuario getInstance()
        {
            var me = DCPropertiesUsuario.me;
            // The first call builds the shared instance and starts its load.
            return me ?? (DCPropertiesUsuario.me = new DCPropertiesUsuario());
        }

        async System.Threading.Tasks.Task loadXML()
        {
            IFolder rootFolder = fileSystem.LocalStorage;

            //verificando se arquivo de configuração já foi criado, caso não ele criar o default
            var test = await rootFolder.CheckExistsAsync(_properties);

            // When the file is absent it writes one with both values "null".
            // createArquivoProperties is async void and is not awaited, so the read below is
            // skipped and both values stay unset.
            if (test.ToString() == ExistenceCheckResult.NotFound.ToString())
            {
                createArquivoProperties();
                propertiesUsuarioTag = new PropertiesUsuarioTag();
                return;
            }

            // The tag is replaced before reading, so earlier values are dropped and both ids stay
            // null if the file cannot be read.
            propertiesUsuarioTag = new PropertiesUsuarioTag();
            XDocument xmlDoc = null;
            IFile file = null;
            try
            {
                file = await rootFolder.GetFileAsync(_properties);
                xmlDoc = XDocument.Parse(await file.ReadAllTextAsync());
            }
            catch (Exception)
            {
                // A file that cannot be read or parsed is deleted, leaving xmlDoc null and both
                // ids null; the next load then finds no file and writes the default.
                if (file != null)
                    await file.DeleteAsync();
            }

            if (xmlDoc != null)
            {
                // Both elements must be present or First throws. Text other than null is trimmed
                // and converted, so a stored 42 becomes idTipoViagem 42; non-numeric text makes
                // Convert.ToInt64 throw.
                if (!xmlDoc.Descendants("IDTIPOVIAGEM").First().Value.Equals("null"))
                    propertiesUsuarioTag.idTipoViagem = Convert.ToInt64(xmlDoc.Descendants("IDTIPOVIAGEM").First().Value.Trim());

                if (!xmlDoc.Descendants("IDTIPOPAVIMENTACAO").First().Value.Equals("null"))
                    propertiesUsuarioTag.idTipoPavimentacao = Convert.ToInt64(xmlDoc.Descendants("IDTIPOPAVIMENTACAO").First().Value.Trim());

            }
        }

        /// <summary>
        /// Reads propertiesUsuarioTag directly, so it needs the load to have assigned the tag
        /// first.
        /// </summary>
        public async System.Threading.Tasks.Task atualizaArquivoProperties()
        {
            try
            {
                var test = await rootFolder.CheckExistsAsync(_properties);
                // GetFileAsync runs only when the file exists; otherwise it is created below.
                if (test.ToString() == ExistenceCheckResult.FileExists.ToString())
                {
                    var file = await rootFolder.GetFileAsync(_properties);
                    await file.DeleteAsync();
                }

                // Unset ids are written as the text null, matching what loadXML treats as no
                // value; e.g. idTipoViagem 7 with no idTipoPavimentacao gives IDTIPOVIAGEM 7 and
                // IDTIPOPAVIMENTACAO null.
                XDocument xmlDoc = new XDocument(
                    new XElement("PROPERTIES",
                        new XElement("IDTIPOVIAGEM", propertiesUsuarioTag.idTipoViagem == null ? "null" : propertiesUsuarioTag.idTipoViagem.Value+""),
                        new XElement("IDTIPOPAVIMENTACAO", propertiesUsuarioTag.idTipoPavimentacao == null ? "null": propertiesUsuarioTag.idTipoPavimentacao.Value + "")
                    )
                );

                using (XmlReader reader = xmlDoc.CreateReader())
                {
                    reader.MoveToContent();

                    var utf8Encoding = new UTF8Encoding();
                    // ReadOuterXml yields the root element with no XML declaration. Its UTF-8
                    // bytes are read back as ISO-8859-1; for the ASCII digits and text written
                    // here each byte maps to the same character, so the saved text equals the
                    // serialized XML.
                    byte[] utf8Bytes = utf8Encoding.GetBytes(reader.ReadOuterXml());

                    var encoding1 = Encoding.GetEncoding("iso-8859-1");
                    string result = encoding1.GetString(utf8Bytes, 0, utf8Bytes.Length);


                    // ReplaceExisting lets the write succeed whether or not the delete above ran.
                    await (await rootFolder.CreateFileAsync(_properties, CreationCollisionOption.ReplaceExisting)).WriteAllTextAsync(result);

                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception carrying only the original message
                // text, not the original exception.
                throw new Exception("Erro no método atualizaProperties" + ex.Message);
            }
        }

        /// <summary>
        /// Writes the default file with both ids as null, using the same serialization as
        /// atualizaArquivoProperties. Being async void, it returns to its caller at the first await
        /// that has to wait, and an exception rethrown by its catch does not reach that caller.
        /// </summary>
        public async void createArquivoProperties()
        {
            try
            {
                XDocument xmlDoc = new XDocument(
                    new XElement("PROPERTIES",
                        new XElement("IDTIPOVIAGEM", "null"),
                        new XElement("IDTIPOPAVIMENTACAO", "null")
                    )
                );

                using (XmlReader reader = xmlDoc.CreateReader())
                {
                    reader.MoveToContent();

                    var utf8Encoding = new UTF8Encoding();
                    byte[] utf8Bytes = utf8Encoding.GetBytes(reader.ReadOuterXml());

                    var encoding1 = Encoding.GetEncoding("iso-8859-1");
                    string result = encoding1.GetString(utf8Bytes, 0, utf8Bytes.Length);
                    await(await rootFolder.CreateFileAsync(_properties, CreationCollisionOption.ReplaceExisting)).WriteAllTextAsync(result);
                }


            }
            catch (Exception ex)
            {
                throw new Exception("Erro no método atualizaProperties" + ex.Message);
            }
        }
    }
}
