/*
 * Shows a picture stretched inside a panel with a cursor image in front of it. Key presses become
 * zoom, pan, cursor moves and clicks, or command strings for the host. KeybordMode picks the path:
 * AcceptNothing ignores keys, and Keybord hides the cursor and forwards named commands through
 * ProcessKeyDownCommand. Any other mode moves the picture and cursor and reports Enter as a click
 * in original-photo pixels through ProcessMouseLeftClick. OriginalPhotoSize, set by Photo, is the
 * divisor of every coordinate conversion, so a photo must be set before clicking or returning to
 * 1:1.
 */
using System.Windows.Forms;
using System.Drawing;

namespace SmartDeviceApplication1
{
	public class ImagePanel:Panel
	{
		private PictureBox Picturebox;		
		private PictureBox Cusor;		
		private Size OriginalPhotoSize;
		private InputMode Keybordmode=InputMode.Mouse;


		public ProcessMouseLeftClick ProcessMouseLeftClick;
		public ProcessKeyDownCommand ProcessKeyDownCommand;
		public ProcessInputModeChanged ProcessInputModeChanged;
		public ProcessD0KeyPressed ProcessD0KeyPressed;


		public ImagePanel(Image CusorImage)
		{			
			Picturebox=new PictureBox();			
			Cusor=new PictureBox();
			// The cursor is added first so it stays in front of the picture.
			base.Controls.Add(Cusor);
			base.Controls.Add(Picturebox);			
			Picturebox.Location=new Point(0,0);
			Picturebox.Size=base.Size;
			Picturebox.SizeMode=PictureBoxSizeMode.StretchImage;			
			Cusor.Image=CusorImage;
			Cusor.Size=CusorImage.Size;			
			Cusor.Location=new Point(base.Width/2,base.Height/2);
			base.KeyDown+=new KeyEventHandler(ImagePanel_KeyDown);
		}

		public Image Photo
		{
			set
			{
				Picturebox.Hide();
				// Null leaves no picture shown until the next one.
				if(value==null){Picturebox.Image=null;return;}
				// Only the first image sets the picture box size; later ones are stretched into
				// the current box, while OriginalPhotoSize always follows the new image.
				if(Picturebox.Image==null)Picturebox.Size=value.Size;				
				this.OriginalPhotoSize=value.Size;
				Picturebox.Image=value;
				Picturebox.Show();
				Picturebox.Update();
			}
			get
			{
				return Picturebox.Image;
			}
		}

		public Image CusorImage
		{
			set
			{
				Cusor.Size=value.Size;
				Cusor.Image=value;
				Cusor.Update();
			}
			get
			{
				return Cusor.Image;
			}
		}

		public InputMode KeybordMode
		{
			get
			{
				return Keybordmode;
			}
			set
			{

				// The callback fires only on a real change, but cursor visibility is reapplied on
				// every set.
				bool ProcessCallback=(value!=Keybordmode);
				Keybordmode=value;
				if(ProcessCallback && ProcessInputModeChanged!=null)
					ProcessInputModeChanged(value);

				if(value!=InputMode.Keybord)
					Cusor.Show();
				else
					Cusor.Hide();
			}
		}

		#region 设置图片缩放大小和移动量
		/// <summary>
		/// The zoom factor and the pixel steps used by the key handler.
		/// </summary>
		public double SmallStrechRate=0.8;		
		public int PerMoveForCusor=5;		
		public int PerMoveForPhoto=10;		
		#endregion

		#region 处理键盘操作的程序

        
		private void ImagePanel_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{			
			if(KeybordMode==InputMode.AcceptNothing)
				return;
			Keys kk=e.KeyCode;
			// When registered, F8 toggles between Keybord and Mouse, and entering Keybord also
			// refits the photo to the panel. D0 is tested before the mode, so ProcessD0KeyPressed
			// gets it in every mode but AcceptNothing.
			if(kk==Keys.F8)
			{
				if(!Resource.IsRegistered)
					Resource.ShowUnRegisterWindows();
				else
				{
					if(Keybordmode==InputMode.Keybord)
						KeybordMode=InputMode.Mouse;
					else if(Keybordmode==InputMode.Mouse)
					{
						KeybordMode=InputMode.Keybord;
						StrechtoBestSize();
					}
					if(Keybordmode==InputMode.Mouse)
						Cusor.Show();
					else
						Cusor.Hide();
				}
			}
			else if(kk==Keys.D0)
			{
				if(ProcessD0KeyPressed!=null)
					ProcessD0KeyPressed();
			}
			else if(KeybordMode==InputMode.Keybord)
			{
				
				if(ProcessKeyDownCommand==null)return;
				switch(kk)
				{
					case Keys.Left:
						ProcessKeyDownCommand("{Left}");
						break;
					case Keys.Right:
						ProcessKeyDownCommand("{Right}");
						break;
					case Keys.Up:
						ProcessKeyDownCommand("{Up}");
						break;
					case Keys.Down:
						ProcessKeyDownCommand("{Down}");
						break;
					case Keys.Enter:
						ProcessKeyDownCommand("{Enter}");
						break;
					case Keys.D1:
						ProcessKeyDownCommand("{Explorer}");
						break;
					case Keys.D2:
						ProcessKeyDownCommand("{Desktop}");
						break;
					case Keys.D3:
						ProcessKeyDownCommand("{StartMenu}");
						break;
					case Keys.D4:
						ProcessKeyDownCommand("%{F4}");
						break;
					case Keys.D5:
						ProcessKeyDownCommand("{BS}");
						break;
					case Keys.D6:
						ProcessKeyDownCommand("+{F10}");
						break;
					case Keys.D7:
						ProcessKeyDownCommand("{Maximum}");
						break;
					case Keys.D8:
						ProcessKeyDownCommand("{Minimum}");
						break;
					case Keys.D9:
						ProcessKeyDownCommand("{ESC}");
						break;
					case Keys.D0:
						ProcessKeyDownCommand("{TAB}");
						break;
					case Keys.F9:
						ProcessKeyDownCommand("%{ESC}");
						break;
				}
			}
			else
			{				
				// D1 zooms in by 1/SmallStrechRate, which is 1.25 at 0.8, and D2 zooms out by
				// SmallStrechRate.
				if(kk==Keys.D1)
					StrechPhoto(1/SmallStrechRate);
				if(kk==Keys.D2)
					StrechPhoto(SmallStrechRate);
				if(kk==Keys.D3)
					StrechtoOriginalPhoto();
				if(kk==Keys.D4)
					StrechtoBestSize();
				// The edge is tested before the move. With a 240-wide panel, a photo whose right
				// edge sits at 240 still moves once more, to 230.
				if(kk==Keys.D7 && Picturebox.Right>=base.Width)
					Picturebox.Left-=PerMoveForPhoto;
				if(kk==Keys.D9 && Picturebox.Left<=0)
					Picturebox.Left+=PerMoveForPhoto;
				if(kk==Keys.D5 && Picturebox.Bottom>=base.Height)
					Picturebox.Top-=PerMoveForPhoto;
				if(kk==Keys.D8 && Picturebox.Top<=0)
					Picturebox.Top+=PerMoveForPhoto;
				if(kk==Keys.F9)								
					GotoButtomRight();
				// Within 6 pixels of a panel edge the arrow scrolls the photo instead of the
				// cursor, and only while the photo still reaches past that edge.
				if(kk==Keys.Left)
				{
					if(Cusor.Left<6)
					{
						if(Picturebox.Left<=0)
							Picturebox.Left+=PerMoveForCusor;
					}
					else
						Cusor.Left-=PerMoveForCusor;
				}
				else if(kk==Keys.Right)
				{
					if(base.Width-Cusor.Left<6)
					{
						if(Picturebox.Right>=base.Width)
							Picturebox.Left-=PerMoveForCusor;
					}
					else
						Cusor.Left+=PerMoveForCusor;
				}
				else if(kk==Keys.Up)
				{
					if(Cusor.Top<6)
					{
						if(Picturebox.Top<=0)
							Picturebox.Top+=PerMoveForCusor;
					}
					else
						Cusor.Top-=PerMoveForCusor;
				}
				else if(kk==Keys.Down)
				{
					if(base.Height-Cusor.Top<6)
					{
						if(Picturebox.Bottom>=base.Height)
							Picturebox.Top-=PerMoveForCusor;
					}
					else
						Cusor.Top+=PerMoveForCusor;
				}
				else if(kk==Keys.Enter)
				{					
					if(ProcessMouseLeftClick!=null)
					{
						Point CusorPosInPhoto=this.CusorPointInPhoto;
						ProcessMouseLeftClick(CusorPosInPhoto.X,CusorPosInPhoto.Y);
					}
				}
			}
		}

		private void StrechtoBestSize()
		{
			Picturebox.Hide();
			Picturebox.Size=base.Size;
			Picturebox.Location=new Point(0,0);
			Picturebox.Show();
			Cusor.Location=new Point(base.Width/2,base.Height/2);
		}

		/// <summary>
		/// Shows the photo at 1:1 and moves the pixel under the cursor to the panel centre, where
		/// the cursor goes. The cursor pixel is read before resizing because it needs the old
		/// scale. With a 240x320 panel and pixel (500,300), the photo lands at (-380,-140).
		/// </summary>
		private void StrechtoOriginalPhoto()
		{
			Picturebox.Hide();
			Point CusorPos=this.CusorPointInPhoto;

			Picturebox.Size=OriginalPhotoSize;
			
			int x1=base.Width/2-CusorPos.X;
			int y1= base.Height/2-CusorPos.Y;
			Picturebox.Location=new Point(x1,y1);
						
			Picturebox.Show();
			Cusor.Location=new Point(base.Width/2,base.Height/2);
		}

		private void GotoButtomRight()
		{
			Picturebox.Hide();
			// Targets the pixel 40 left of and 10 above the photo's bottom-right corner at 1:1,
			// and centres it as StrechtoOriginalPhoto does.
			Point CusorPos=new Point(OriginalPhotoSize.Width-40,OriginalPhotoSize.Height-10);

			Picturebox.Size=OriginalPhotoSize;
			
			int x1=base.Width/2-CusorPos.X;
			int y1= base.Height/2-CusorPos.Y;
			Picturebox.Location=new Point(x1,y1);
						
			Picturebox.Show();
			Cusor.Location=new Point(base.Width/2,base.Height/2);
		}

		private void StrechPhoto(double toN)
		{
			Picturebox.Hide();
			
			// Sizes are truncated on each step, so zooming in and back out may not restore the
			// exact size.
			Picturebox.Size=new Size((int)(Picturebox.Size.Width*toN),(int)(Picturebox.Size.Height*toN));
						
			Point NowCusorLoc=Cusor.Location;
			Point NowPhotoLoc=Picturebox.Location;
			// Scaling moves the point under the cursor from offset d to d*toN, so the photo shifts
			// by d*(toN-1) plus the cursor's distance from centre. With the photo at (0,0), the
			// cursor at (100,80), a 240x320 panel and toN 1.25: x1 = -(25-20) = -5 and y1 =
			// -(20-80) = 60, which puts that point at (120,160).
			int x1=NowPhotoLoc.X-(int)((NowCusorLoc.X-NowPhotoLoc.X)*(toN-1)+NowCusorLoc.X-base.Width/2);
			int y1= NowPhotoLoc.Y-(int)((NowCusorLoc.Y-NowPhotoLoc.Y)*(toN-1)+NowCusorLoc.Y-base.Height/2);
			
			Picturebox.Location=new Point(x1,y1);
						
			Picturebox.Show();
			Cusor.Location=new Point(base.Width/2,base.Height/2);
		}

		public Point CusorPointInPhoto
		{
			get
			{
				Point CusorPoint=Cusor.Location;
				Point PhotoPoint=Picturebox.Location;
				// Divides the cursor's offset from the photo corner by the display scale. An
				// 800-wide photo shown 400 wide at Left -50, with cursor X 150, gives (150+50)/0.5
				// = 400.
				double photo_width_rate=(double)Picturebox.Size.Width/(double)OriginalPhotoSize.Width;
				double photo_height_rate=(double)Picturebox.Size.Height/(double)OriginalPhotoSize.Height;
				int dis_x=(int)((CusorPoint.X-PhotoPoint.X)/photo_width_rate);
				int dis_y=(int)((CusorPoint.Y-PhotoPoint.Y)/photo_height_rate);
				return new Point(dis_x,dis_y);
			}
		}
		#endregion

	}
}
