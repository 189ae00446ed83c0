/*
 * Edits one attachment (photo plus name and note) of the current obra: it either loads a stored
 * record by the id passed in the intent or starts a new one, then lets the user pick or capture an
 * image, save or delete. Saving runs AssociaValoresCampos, which copies the fields and calls
 * TrataImagem to read, resize and size-check the chosen file, then hands the record to
 * RegraObraAnexo.SalvarObraAnexo. The field pathImagem links these steps: the intent or
 * OnActivityResult sets it, SetImagem previews it, and TrataImagem reads it on save. Every image
 * change also raises the static flag RegraObraAnexo.alterouBitmap.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.obra;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.obra;
using com.pelnedex.crm.arquitetura.repository.obra;
using com.pelnedex.crm.domain.obra;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Java.Interop;
using Java.IO;
using Java.Lang;
using System;
using System.Threading.Tasks;

namespace com.pelnedex.crm.activities.obra
{
	[Activity(Label = "ObraAnexoActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
	public class ObraAnexoActivity : CRMActivity
	{
		#region Propriedades										
		/// <summary>
		/// Record being edited; idObraAnexo -1 marks a new one. PreencheTela replaces it with the
		/// repository copy, which can be null when the id is not found.
		/// </summary>
		ObraAnexo obraAnexo;
		/// <summary>
		/// Path of the image chosen in this session. When empty, TrataImagem keeps the anexo bytes
		/// already on the record; when set, those bytes are replaced by this file on save.
		/// </summary>
		string pathImagem;
		/// <summary>
		/// file receives the camera output path through CapturarImagem's out parameter; dir is the
		/// photo folder, created only on devices that take photos.
		/// </summary>
		File file, dir;
		Bitmap bitmap;
		#endregion

		#region Construtor

		public ObraAnexoActivity() : base(Resource.String.tit_ObraAnexo, string.Empty) { }

		#endregion

		#region Eventos Componentes 

		private TableLayout ovTL_Parent { get { return FindViewById<TableLayout>(Resource.Id.LL_Parent); } }
		private EditText ovTXT_Nome { get { return FindViewById<EditText>(Resource.Id.TXT_Nome); } }
		private CustomFormEditText ovTXT_Observacao { get { return FindViewById<CustomFormEditText>(Resource.Id.TXT_Observacao); } }
		private ImageView ovIV_Anexo { get { return FindViewById<ImageView>(Resource.Id.IV_Anexo); } }

		#endregion
		#region Começar aqui..........

		/// <summary>
		/// An id extra such as "42" becomes 42; without it the record is new (-1). A non-numeric
		/// extra makes Convert.ToInt64 throw.
		/// </summary>
		protected override async void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			if (FechandoActivity()) return;
			SetContentView(Resource.Layout.obra_anexo);
			if (!string.IsNullOrEmpty(Intent.GetStringExtra("idObraAnexo")))
			{
				this.obraAnexo = new ObraAnexo
				{
					idObraAnexo = System.Convert.ToInt64(Intent.GetStringExtra("idObraAnexo"))
				};
			}
			else
			{
				this.obraAnexo = new ObraAnexo
				{
					idObraAnexo = -1
				};
			}

			if (!string.IsNullOrEmpty(Intent.GetStringExtra("pathImagem")))
			{
				pathImagem = Intent.GetStringExtra("pathImagem");
			}

			await PreencheTela();
		}
		#endregion

		#region Menus

		private IMenu iMenu;

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			if (FechandoActivity()) return false;
			this.iMenu = menu;
			MenuInflater.Inflate(Resource.Menu.salvareexcluir, menu);
			menu.FindItem(Resource.Id.mnu_Salvar).SetVisible(true);
			menu.FindItem(Resource.Id.menu_imagem).SetVisible(true);
			menu.FindItem(Resource.Id.mnu_Excluir).SetVisible(true);
			return base.OnCreateOptionsMenu(menu);
		}


		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			int id = item.ItemId;

			switch (id)
			{
				// file is cleared so an earlier capture is not reused if this one is cancelled;
				// the change flag is set before the user picks anything.
				case Resource.Id.menu_imagem:
					file = null;
					RegraObraAnexo.alterouBitmap = true;
					abreSeletorPopupImagem(GetString(Resource.String.cbo_FotosDaObra),
						(s1, e1) => DroidUtils.SelecionarImagem(),
						(s1, e1) => DroidUtils.CapturarImagem(this, dir, out file));
					break;
				case Resource.Id.mnu_Excluir:
					// The screen closes only when ExcluirObraAnexo reports success.
					abreConfirmacao(Resource.String.tit_Confirmacao, Resource.String.MSG_ConfirmaExclusao, (s1, e1) =>
					{
						if (RegraObraAnexo.ExcluirObraAnexo(obraAnexo.idObraAnexo))
						{
							Finish();
						}
					}, (s1, e1) => { }, false, false);
					break;
				case Resource.Id.mnu_Salvar:
					Salvar((salvou) =>
					{
						if (salvou)
						{
							Finish();
						}
					});
					break;
			}

			return base.OnOptionsItemSelected(item);
		}

		#endregion

		#region Detalhes Tela

		/// <summary>
		/// The callback gets false when the fields fail to associate, otherwise the repository's
		/// result; menu items stay disabled for the length of the save.
		/// </summary>
		private async void Salvar(Action<bool> callback = null)
		{
			if (await AssociaValoresCampos())
			{
				ControlesDaTela(false);
				var salvou = await RegraObraAnexo.SalvarObraAnexo(obraAnexo);
				ControlesDaTela(true);
				callback?.Invoke(salvou);
			}
			else
			{
				callback?.Invoke(false);
			}
		}

		/// <summary>
		/// false shows the spinner, disables save and delete and hides the image item; the
		/// null-conditional skips all of this before the menu exists.
		/// </summary>
		private void ControlesDaTela(bool liberarControles)
		{
			SetProgressBarIndeterminateVisibility(!liberarControles);
			iMenu?.FindItem(Resource.Id.mnu_Salvar).SetEnabled(liberarControles);
			iMenu?.FindItem(Resource.Id.menu_imagem).SetVisible(liberarControles);
			iMenu?.FindItem(Resource.Id.mnu_Excluir).SetEnabled(liberarControles);
		}
		#endregion

		#region Imagens
		/// <summary>
		/// Returns the given bytes untouched when no path was chosen. Otherwise it reads the file,
		/// resizes it when TAMANHO_MAXIMO_EM_PIXELS has a value, and returns null when
		/// TamanhoImagemPermitido rejects the length (Item2 fills the message). The finally
		/// re-enables the controls even on the early return.
		/// </summary>
		private async Task<byte[]> TrataImagem(byte[] imagem)
		{
			try
			{
				if (string.IsNullOrEmpty(pathImagem))
					return imagem;

				ControlesDaTela(false);
				imagem = await DroidUtils.PathToByteAsync(pathImagem);

				var tamanhoImagem = DCUtils.TAMANHO_MAXIMO_EM_PIXELS;
				if (tamanhoImagem.HasValue)
					imagem = await DroidUtils.ResizeImageAsync(imagem, tamanhoImagem.Value);

				var imagemPermitida = await DCUtils.TamanhoImagemPermitido(imagem.Length);
				if (!imagemPermitida.Item1)
				{
					DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.MSG_TamanhoVideoExcedido), imagemPermitida.Item2));
					return null;
				}
			}
			finally
			{
				ControlesDaTela(true);
			}

			return imagem;
		}

		/// <summary>
		/// Fails on validation errors, on any exception, or when there are no image bytes, so a
		/// record without an image cannot be saved. Needs RegraObra.obra to be set.
		/// </summary>
		private async Task<bool> AssociaValoresCampos()
		{
			// Focus moves to the parent before validating, off whichever field was being edited.
			ovTL_Parent.RequestFocus();

			if (!fv.Validate(FormElements))
			{
				return false;
			}
			try
			{
				obraAnexo.idObra = RegraObra.obra.idObra;
				obraAnexo.nome = ovTXT_Nome.Text?.Trim();
				obraAnexo.observacao = ovTXT_Observacao.Text?.Trim();
				obraAnexo.anexo = await TrataImagem(obraAnexo.anexo);

				if (obraAnexo.anexo == null)
				{
					return false;
				}
			}
			catch (System.Exception) { return false; }

			return true;
		}

		/// <summary>
		/// Errors are swallowed. When the record is not found it returns before dir is created, so
		/// capture then has no folder.
		/// </summary>
		private async Task PreencheTela()
		{
			try
			{
				if (obraAnexo.idObraAnexo != -1)
				{
					obraAnexo = await ObraAnexoRepository.Instance.GetObraAnexo(obraAnexo.idObraAnexo);

					if (obraAnexo == null)
					{
						DCUtils.MostraMensagem(GetString(Resource.String.MSG_AnexoNaoEncontrado));
						return;
					}

					ovTXT_Nome.Text = obraAnexo.nome;
					ovTXT_Observacao.Text = obraAnexo.observacao;
					SetImagem(null, obraAnexo.anexo);
				}
				else
				{
					SetImagem(pathImagem, null);
				}

				if (DroidUtils.DispositivoTiraFotos())
				{
					dir = DroidUtils.CriarDiretorioDeFotos();
				}
			}
			catch (System.Exception) { }
		}

		/// <summary>
		/// Post waits until the ImageView is laid out, so its measured Height is usable as the
		/// target height; width is the full screen width. Bytes take priority over a path, and a
		/// path also fills the name with the file name.
		/// </summary>
		private void SetImagem(string pathImagem = null, byte[] byteImagem = null)
		{
			ovIV_Anexo.Post(async () =>
			{
				try
				{
					SetProgressBarIndeterminateVisibility(true);

					var heightImagem = ovIV_Anexo.Height;
					var widthImagem = Resources.DisplayMetrics.WidthPixels;

					if (byteImagem != null)
					{
						using (bitmap = await DroidUtils.LoadAndResizeBitmapAsync(byteImagem, widthImagem, heightImagem))
						{
							ovIV_Anexo.SetImageBitmap(bitmap);
						}
					}
					else if (!pathImagem.IsNullOrEmpty())
					{
						ovTXT_Nome.Text = System.IO.Path.GetFileName(pathImagem);
						using (bitmap = await DroidUtils.LoadAndResizeBitmapAsync(pathImagem, widthImagem, heightImagem))
						{
							ovIV_Anexo.SetImageBitmap(bitmap);
						}
					}
				}
				finally
				{
					SetProgressBarIndeterminateVisibility(false);
					// Runs a full collection after each decode, whether it succeeded or not.
					System.GC.Collect();
				}
			});
		}

		/// <summary>
		/// Gallery results resolve the content URI to a file path. Camera results are used only
		/// when OK and a target file exists, and a media-scan broadcast is sent for that file
		/// first. Any error is sent to insights and shown.
		/// </summary>
		protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			try
			{
				switch (requestCode)
				{
					case DroidUtils.REQUEST_SELECIONAR_IMAGEM:
						if (resultCode == Result.Ok && data != null)
						{
							bitmap = null;
							RegraObraAnexo.alterouBitmap = true;
							Android.Net.Uri selectedImageURI = data.Data;
							pathImagem = DroidUtils.GetPathToImage(selectedImageURI);
							SetImagem(pathImagem, null);
						}
						break;
					case DroidUtils.REQUEST_CAPTURAR_IMAGEM:
						if (resultCode != Result.Ok || file == null)
							break;

						Android.Content.Intent mediaScanIntent = new Android.Content.Intent(Android.Content.Intent.ActionMediaScannerScanFile);
						Android.Net.Uri contentUri = Android.Net.Uri.FromFile(file);
						mediaScanIntent.SetData(contentUri);
						this.SendBroadcast(mediaScanIntent);

						pathImagem = file.Path;
						bitmap = null;
						RegraObraAnexo.alterouBitmap = true;
						SetImagem(pathImagem, null);
						break;
				}
			}
			catch (System.Exception ex)
			{
				DCUtils.EnviaInsights(ex);
				DCUtils.MostraMensagem(string.Empty, Resources.GetString(Resource.String.MSG_ProblemaAbrirCrop) + System.Environment.NewLine + ex.Message);
			}
		}

		#endregion

		#region Voltar

		/// <summary>
		/// A null record (not found) leaves at once. If the fields fail to associate, or they pass
		/// and AlterouRegistro reports a change, the user is asked: yes saves and leaves only on
		/// success, no leaves without saving.
		/// </summary>
		public override async void OnBackPressed()
		{
			if (this.obraAnexo == null)
			{
				base.OnBackPressed();
				return;
			}

			bool deveSalvar = !await AssociaValoresCampos();

			//Verifica se realmente o registro precisa ser salvo
			if (!deveSalvar)
				deveSalvar = await RegraObraAnexo.AlterouRegistro(this.obraAnexo);

			if (deveSalvar)
			{
				this.abreConfirmacao(Resource.String.tit_Confirmacao, Resource.String.MSG_DesejaSalvarRegistro, (s, a) =>
				{
					Salvar((salvou) =>
					{
						if (salvou)
						{
							base.OnBackPressed();
						}
					});
				}, (s, a) => { base.OnBackPressed(); }, false, false);
			}
			else
			{
				base.OnBackPressed();
			}
		}

		#endregion

		#region override


		/// <summary>
		/// Export publishes this method to Java under the given name, so a layout or menu reference
		/// by that name resolves; the body does nothing.
		/// </summary>
		[Export("OnTipoMapaGroupItemClick")]
		public void OnTipoMapaGroupItemClick(IMenuItem item) { }

		#endregion
	}
}
