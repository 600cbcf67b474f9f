/*
 * Runs the game shell: it owns the splash and game-loop screens, the viewport scaling, the Smaato
 * ad banner, the touch state and the persisted launch counter, rating flag and scores. Initialize
 * must run before Update or UnloadContent because both use the ad object, and LoadContent starts
 * in splash mode; loadGameData later builds the game loop, runs the rating prompt and switches to
 * game mode. Each switchGameMode resets a fade colour that Update lowers frame by frame and Draw
 * uses to draw the previous mode over the new one. The touch snapshots are rotated at the end of
 * every Update, so touch checks compare this frame with the one before.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.IO;
using System.Linq;
using System.Xml;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

using System.Xml.Linq;
using System.Threading;
using System.Globalization;
using DradeVia;

using Microsoft.Phone.Tasks;
using SOMAWP7;

namespace FlappyFish
{
public class GameActivity
{	
	/// <summary>
	/// Kept inside 0.8 to 1.0 by setScaleScreenFactor.
	/// </summary>
	private float scaleScreenFactor		= 1.0f;
  public int nativeHeight;
  public int nativeWidth;
  
	public Rectangle tileSafeArea = new Rectangle(0, 0, 0, 0);
	
	/// <summary>
	/// Static so that TouchCollectionExtensions.Position can read them. They are the screen offsets
	/// divided by scaleFactor, and the 0.4 default is replaced as soon as the constructor runs
	/// calcNewViewPort.
	/// </summary>
	public static float scaledYOffset = 0;
	public static float scaledXOffset = 0;
	public static float scaleFactor = 0.4f;
	public static bool modi3D = false;
	public static float yOffset = 0;
	public static float xOffset = 0;
	
	// temporary view port
	private int viewPortStartWidth;
	private int viewPortStartHeight;
	private int viewPortWidth;
	private int viewPortHeight;
	private int nominalViewPortWidth;
	private int nominalViewPortHeight;
	private int viewXOffset;
	private int viewYOffset;
	
	public static RasterizerState rasterizerState;
	public static Matrix orthoMatrix;
	public SpriteFont font;
	
	
	// Some of my classes
	public CGameLoopScreen gameLoop;
	public CSplashScreen splashScreen;
	
	/// <summary>
	/// Set by the constructor when the current culture uses a comma as its decimal separator.
	/// </summary>
	public static bool convertToComma = false;
	public static string fileSeperator = "\\";
	/// <summary>
	/// Launch counter stored through saveState, and compared against 5 in loadGameData to decide
	/// when the rating prompt appears.
	/// </summary>
	private int startCount;
	
	
	public ContentManager Content;
	public SpriteBatch spriteBatch;
	
	

	public bool noSound;
	public bool noMusic;
	public EGMODE GameMode;
	public EGMODE lastGameMode;
	public float globalScreenTimer;
	
	/// <summary>
	/// A release is detected when the previous snapshot has an active touch and the current one has
	/// none.
	/// </summary>
	public TouchCollection currentToucheState;
	public TouchCollection previouseToucheState;
	
	public Random	random;
	public string language;
	
	private SomaAd somaAd;
	private Texture2D textureSomaAd;
	public bool allLoaded = false;
	private Color defaultSceneColorFadeOut = Color.White;
	
	public PlayerIndex playerOne;
	
	public bool bshowAd = true;
	private bool bshowSmaato = true;
	public bool currentBackKeyPressed;
	public bool previousBackKeyPressed;
	public bool exitGame;
	
	
	public int lastScore;
	public int highscore;
	
	public float scaleF = 0.390625f * 1.0f;
	public int xoffset = -50;
	
	
	public Rectangle fullScreenRect;
	
	/// <summary>
	/// The ad rectangle is in raw screen pixels, and the same values drive both the tap hit-test in
	/// Update and the banner drawing in Draw.
	/// </summary>
	private Vector2 somaAdPosition = new Vector2(0, 0);
	private Vector2 somaAdSize = new Vector2(480, 80);
	private Vector2 startTranslationAnim = Vector2.Zero;
	
	
	
	/// <summary>
	/// Holds the ad image file that was last loaded, so the texture is rebuilt only when the ad
	/// library reports a different file.
	/// </summary>
	private string currentAdImageFileName = "";
	private string adUri;
	private bool resetTimer;
	public bool isRated = false;
	private bool firstrun = false;

	public GameActivity( ContentManager mContent )
	{
		exitGame					= false;
		
		
		
		// These must be set before setScaleScreenFactor, since that call runs calcNewViewPort,
		// which reads them.
		viewPortHeight                  = 800;
		viewPortWidth                   = 480;
		
		setNativeResolution( 240, 320 );
		setScaleScreenFactor( 1.0f );
		
		Content                 = mContent;
    
    String findString = CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
    if( string.Compare( findString, "," ) == 0 )
    {
      convertToComma = true;
    }
  }
	
	public void setNativeResolution( int width, int height )
	{
		nativeWidth = width;
		nativeHeight = height;
		tileSafeArea.Width = width;
		tileSafeArea.Height = height;
	}
	
	public void setScaleScreenFactor( float factor )
	{
		// For example, 1.2 becomes 1.0 and 0.5 becomes 0.8.
		scaleScreenFactor = MathHelper.Clamp(factor, 0.8f, 1.0f);
	  calcNewViewPort();
	}
	
  public enum MessagePromptResult
  {
      None = 0,
      Button1 = 1,
      Button2 = 2,
  }
  
  /// <summary>
  /// Blocks the calling thread until the Guide callback signals the event. The returned index 0
  /// maps to Button1 and 1 maps to Button2, while no value or any other index maps to None.
  /// </summary>
  public static MessagePromptResult Show(string messageBoxText, string caption, string button1, string button2)
  {
    int? returned = null;

    using (var mre = new ManualResetEvent(false))
    {
      string[] buttons;
      // A null second label produces a one-button box.
      if (button2 != null)
        buttons = new string[] { button1, button2 };
      else
        buttons = new string[] { button1 };

      Guide.BeginShowMessageBox(caption, messageBoxText, buttons, 0,
        MessageBoxIcon.None, result => 
        {
          returned = Guide.EndShowMessageBox(result);
          mre.Set();
        }, null);

      mre.WaitOne();
    }

    if (!returned.HasValue)
      return MessagePromptResult.None;

    if (returned == 0)
      return MessagePromptResult.Button1;

    if (returned == 1)
      return MessagePromptResult.Button2;

    return MessagePromptResult.None;       
  }
  
  public void calcNewViewPort()
  {
    // Fits the native height to the viewport and centres the width. With the constructor values,
    // scaleFactor is 800/320 = 2.5 and nativeRatio is 0.75, so xOffset = (480 - 600)/2 = -60 and
    // scaledXOffset = -60/2.5 = -24.
    scaleFactor = (float)viewPortHeight / nativeHeight;
    float nativeRatio = (float)nativeWidth / nativeHeight;
    
    xOffset = ( viewPortWidth - viewPortHeight * nativeRatio ) / 2.0f;
    
    // create orthoMatrix
    orthoMatrix = 
      Matrix.CreateScale( scaleFactor ) *
      Matrix.Identity *
      Matrix.CreateTranslation( xOffset, yOffset + viewYOffset, 0 );
    
    // These are divided by the scale so that a touch point, once it has been divided by
    // scaleFactor, can be shifted directly into native units.
    scaledYOffset = ( yOffset + viewYOffset ) / scaleFactor;
    scaledXOffset = ( xOffset + viewXOffset ) / scaleFactor;
  }
  
  public void hideAd()
  {
    bshowAd = false;
  }
  
  public void hideSmaato()  { bshowSmaato = false; }
  public void showSmaato() { bshowSmaato = true; }
  
  public void showAd()
  {
    bshowAd = true;
  }

  /// <summary>
  /// Rating flow: while the game is unrated, each call below a count of 5 adds one and saves. From
  /// a count of 0 that takes five calls, and the sixth call shows the prompt. Either answer marks
  /// the game as rated, so the prompt never appears again.
  /// </summary>
  public void loadGameData()
  {
    gameLoop = new CGameLoopScreen( this );
    gameLoop.LoadContent(Content);
    loadHighscore();
    
    loadState();
    
    if (isRated == false)
    {
      if (startCount >= 5)
      {
        if (Show("If you like this game, please support us and rate this game!", "Flappy Fish", "Rate", "No Thanks") == MessagePromptResult.Button1)
        {
          try
          {
            // The flag is saved before the review task opens, and any exception from the task is
            // swallowed.
            isRated = true;
            saveState();
            MarketplaceReviewTask task = new MarketplaceReviewTask();
            task.Show();
          }
          catch
          {
          }
        }
        else
        {
          isRated = true;
          saveState();
        }
      }
      else
      {
        startCount++;
        saveState();
      }
    }
    
    allLoaded = true;
    switchGameMode( EGMODE.GMODE_GAME );
  }
  
  public void saveState()
  {
    // The attribute names here must match the ones loadState reads.
    XmlWriter writer = MiscHelper.startDoc( "sState", "sState" );
    
    MiscHelper.writeAttribute( writer, "isRate", Bool.toString( isRated ) );
    MiscHelper.writeAttribute( writer, "startCount", Integer.toString( startCount ) );
    
    MiscHelper.endDoc( writer, "sState", "sState" );
    
  }
  
  private void loadState()
  {
    XDoc root = MiscHelper.openDoc( "sState" );

    // When no stored document exists, the current values stay in place, which on a fresh instance
    // means false and 0.
    if (root != null)
    {
      XNode xNode = MiscHelper.loadDoc(root);
      isRated = MiscHelper.parseBooleanOfElementAttribute(xNode, "isRate" );
      startCount = MiscHelper.parseIntegerOfElementAttribute(xNode, "startCount");

      MiscHelper.closeOpenDoc( root );
    }
    
  }
  
  public bool isPressedAnyButton()
  {
    // True only on the frame where the back key was down before and is up now.
    if( ( currentBackKeyPressed == false ) && ( previousBackKeyPressed == true ) )
    {
      return true;
    }
    return false;
  }

  public bool isPressedBackOrB()
  {
    if( isPressedBack() )
    {
      return true;
    }
    return false;
  }
  
  public bool isPressedBack()
  {
    if( ( currentBackKeyPressed == false ) && ( previousBackKeyPressed == true ) )
    {
      return true;
    }
    return false;
  }
  /// <summary>
  /// Reads the isolated-storage file "highscore". XElement.Value joins the text of all descendants,
  /// so the nested value element is what gets parsed. A missing or malformed file resets both
  /// scores to 0.
  /// </summary>
  public void loadHighscore()
  {
    try
    {
      using( var file = IsolatedStorageFile.GetUserStoreForApplication() )
      using( var data = file.OpenFile("highscore", FileMode.Open ))
      {
        IEnumerable<XElement> elements;
        
        XDocument document = XDocument.Load(data);
        elements = from element in document.Root.Elements("highscore")select element;
        highscore = Convert.ToInt32(elements.ElementAt(0).Value);
        
        elements = from element in document.Root.Elements("lastScore")select element;
        lastScore = Convert.ToInt32(elements.ElementAt(0).Value);
        
        data.Close();
        
      }
    }
    catch (Exception ex)
    {
      highscore = 0;
      lastScore = 0;
    }
  }
  
  public void saveHighscore()
  {
    // Requires gameLoop to exist. For example, a highscore of 12 and a score of 15 leave both
    // fields at 15. Write failures are swallowed.
    lastScore = gameLoop.score;
    if (lastScore > highscore)
    {
      highscore = lastScore;
    }      
    try
    {
      XElement data = new XElement("DataRoot");
      XDocument doc = new XDocument();
      data.Add(new XElement("highscore", new XElement("value", highscore.ToString())));
      data.Add(new XElement("lastScore", new XElement("value", lastScore.ToString())));
      doc.Add(data);
      using( var file = IsolatedStorageFile.GetUserStoreForApplication() )
      using( var dataFS = file.OpenFile("highscore", FileMode.Create ))
      {
        doc.Save(dataFS);
        dataFS.Close();
        
      }
    }
    catch (Exception ex)
    {
    }
  }
  
  public void switchGameMode( EGMODE newGameMode )
  {
    // A real change resets the timer and sets the fade colour to opaque white, and Draw then uses
    // that colour to fade out the previous mode. Calling with the current mode skips the reset but
    // still makes lastGameMode equal to GameMode.
    if( newGameMode != GameMode )
    {
      globalScreenTimer = 0;
      defaultSceneColorFadeOut.R = defaultSceneColorFadeOut.G = defaultSceneColorFadeOut.B = defaultSceneColorFadeOut.A = 255;
    }
    switch( GameMode ) 
    {
      case EGMODE.GMODE_START:                    break;
      case EGMODE.GMODE_GAME:                    break;
      case EGMODE.GMODE_LEVELCHOOSER:     break;
      case EGMODE.GMODE_STATISTICS:       break;
      case EGMODE.GMODE_MENU:             break;
      case EGMODE.GMODE_GAMEOVER:           break;
      case EGMODE.GMODE_HOWTOPLAY:              break;
      case EGMODE.GMODE_SPLASHSCREEN:      break;
    }

    switch( newGameMode )
    {
      case EGMODE.GMODE_GAME:
      {
        // Makes the next Update use a zero step, so the fade does not advance on that first frame.
        resetUpdateTimer();
        break;
      }
      case EGMODE.GMODE_START:              
      break;
      case EGMODE.GMODE_LEVELCHOOSER:
      {
        break;
      }
      
      case EGMODE.GMODE_STATISTICS:         
      break;
      case EGMODE.GMODE_MENU:
      break;
      case EGMODE.GMODE_GAMEOVER:           
      break;
      case EGMODE.GMODE_HOWTOPLAY:                     
      break;
      case EGMODE.GMODE_SPLASHSCREEN:                    
      break;
    }
    lastGameMode = GameMode;
    GameMode = newGameMode;
  }
  
  public void Initialize( SpriteBatch mSpriteBatch ) 
  {
    // Initialize Soma Ad
    somaAd = new SomaAd();
    somaAd.Adspace = 0;
    somaAd.Pub = 0;
    somaAd.GetAd();
    
    spriteBatch  = mSpriteBatch;
  }
  
  public void LoadContent() 
  {
    // FreeDrag is enabled here because getDragDelta reads it.
    Guide.IsScreenSaverEnabled = false;

    TouchPanel.EnabledGestures = GestureType.Tap | GestureType.FreeDrag;

    random = new Random();

    font = Content.Load<SpriteFont>( "font" );
    
    splashScreen = new CSplashScreen(this);
    splashScreen.LoadContent( Content );
    
    switchGameMode( EGMODE.GMODE_SPLASHSCREEN );
  }

  public void UnloadContent() 
  {
    somaAd.Dispose();
  }

  public void OnActivated()
  {
  }

  public void OnDeactivated()
  {
  }

  public void resetUpdateTimer()
  {
    resetTimer = true;
  }
  
  /// <summary>
  /// Called once, on the Update in which the fade alpha reaches zero.
  /// </summary>
  public void onPreviouseScreenDisappeared()
  {
    switch( lastGameMode )
    {
      case EGMODE.GMODE_START:                    break;
      case EGMODE.GMODE_GAME:                    break;
      case EGMODE.GMODE_LEVELCHOOSER:     break;
      case EGMODE.GMODE_STATISTICS:       break;
      case EGMODE.GMODE_MENU:             break;
      case EGMODE.GMODE_GAMEOVER:       break;
      case EGMODE.GMODE_HOWTOPLAY:              break;
      case EGMODE.GMODE_SPLASHSCREEN:  break;
    }
  }

  public void Update( float time ) 
  {
    // Every update, including ads, fade and screens, pauses while a Guide dialog is showing.
    if( Guide.IsVisible ) 
    {
      return;
    }
    
    if ( bshowSmaato == true )
    {
      if( somaAd.Status == "success" && somaAd.AdImageFileName != null && somaAd.ImageOK )
      {
        
        try
        {
          if( currentAdImageFileName != somaAd.AdImageFileName )
          {
            // The name is recorded before decoding, so an image that fails to decode is not
            // retried.
            currentAdImageFileName = somaAd.AdImageFileName;
            using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream file = new IsolatedStorageFileStream( somaAd.AdImageFileName , FileMode.Open, isolatedStorageFile))
            {
              try
              {
                textureSomaAd = Texture2D.FromStream( spriteBatch.GraphicsDevice, file );
              }
              catch
              {
              }
              adUri = somaAd.Uri;
            }
          }
        }

        catch (IsolatedStorageException)
        {
          // Code to handle a failed open.
        }
      }
    
      if ( bshowAd == true )
      {
        // A tap on the banner counts only on release, and it is tested in raw screen coordinates,
        // without the native conversion.
        if( ( somaAd.Status == "success" ) && ( somaAd.ImageOK ) && ( currentToucheState.AnyTouch() == false ) && ( previouseToucheState.AnyTouch() == true )  )
        {
          
          if( currentToucheState[0].Position.X >= somaAdPosition.X )
          {
            if ( currentToucheState[0].Position.X < somaAdPosition.X + somaAdSize.X ) 
            {
              if ( currentToucheState[0].Position.Y >= somaAdPosition.Y )
              {
                if ( currentToucheState[0].Position.Y < somaAdSize.Y + somaAdPosition.Y )
                {
                  try
                  {
                    WebBrowserTask webBrowserTask = new WebBrowserTask();
                    webBrowserTask.Uri = new Uri( adUri );
                    webBrowserTask.Show();
                  }
                  catch
                  {
                  }
                }
              }
            }
          }
        }
      }
      else
      {
        // While the banner is hidden, an ad request that ended in error is retried on every
        // update.
        if( somaAd.Status == "error" )
        {
          somaAd.GetAd();
        }
        
      }
    }
    
    
    // The fade step scales with time. With time 0.1 the step is 50, so alpha goes 255, 205, 155,
    // 105, 55, 5, then reaches zero on the sixth update.
    double deltaMS = time * 500;
    if( resetTimer == true )
    {
    	deltaMS = 0;
    	resetTimer = false;
    }

    // The timer stops growing once it reaches 10, so it settles just past 10.
    if( globalScreenTimer < 10.0f )
    {
      globalScreenTimer += time;
    }
    double alpha = defaultSceneColorFadeOut.A;

    if( alpha > 0 )
    {
      alpha -= deltaMS;
      if( alpha <= 0 )
      {
        onPreviouseScreenDisappeared();
      }
      if( alpha >= 255 )
      {
        defaultSceneColorFadeOut.R = defaultSceneColorFadeOut.G = defaultSceneColorFadeOut.B = defaultSceneColorFadeOut.A = 255;
      }
      else if( alpha <= 0 )
      {
        defaultSceneColorFadeOut.R = defaultSceneColorFadeOut.G = defaultSceneColorFadeOut.B = defaultSceneColorFadeOut.A = 0;
      }
      else
      {
        defaultSceneColorFadeOut.R = defaultSceneColorFadeOut.G = defaultSceneColorFadeOut.B = defaultSceneColorFadeOut.A = (byte)( alpha );
      }
    }
    
    switch( GameMode ) 
    {
      // Only the game and splash modes have update logic.
      case EGMODE.GMODE_GAME:                      gameLoop.update(time); break;
      case EGMODE.GMODE_SPLASHSCREEN:     splashScreen.update(time); break;
      case EGMODE.GMODE_START:                    break;
    }
    // The snapshot is taken after the screens update, so the screens and the ad check work with
    // the state captured at the end of the previous call.
    previouseToucheState = currentToucheState;
    currentToucheState = TouchPanel.GetState();
    firstrun = true;
  }
  
  Vector2 touchResult = new Vector2( -1, -1 );
  
  public Vector2 getCurrentTouchPos()
  {
    {
      // Returns the first touch's raw screen position. First throws on an empty collection, so
      // callers need at least one touch.
      touchResult = currentToucheState.First<TouchLocation>().Position;
    }
    return touchResult;
  }
  
  GestureSample	gSample;
  Vector2	dragResult = new Vector2( -1, -1 );
  /// <summary>
  /// Drains every queued gesture and keeps the last FreeDrag delta. With no gestures it returns
  /// zero, and if gestures are queued but none is a FreeDrag, it returns the delta stored on an
  /// earlier call.
  /// </summary>
  public Vector2 getDragDelta()
  {
    if( TouchPanel.IsGestureAvailable == false )
    {
      return Vector2.Zero;
    }
    
    while( ( TouchPanel.IsGestureAvailable == true ) )
    {
      gSample = TouchPanel.ReadGesture();

      if( gSample.GestureType == GestureType.FreeDrag )
      {
        dragResult = gSample.Delta;
      }
    }
    
	  return dragResult;
  }
   
  public void Draw() 
  {
    spriteBatch.GraphicsDevice.SamplerStates[0] = SamplerState.PointClamp;

    switch( GameMode ) {
      case EGMODE.GMODE_GAME:                      gameLoop.draw( Color.White ); break;
      case EGMODE.GMODE_SPLASHSCREEN:     splashScreen.draw( Color.White ); break;
      case EGMODE.GMODE_START:                    break;
    }
    // defaultSceneColorFadeOut
    if( defaultSceneColorFadeOut.A > 0 )
    {
      switch( lastGameMode ) 
      {
        case EGMODE.GMODE_SPLASHSCREEN:     splashScreen.draw( defaultSceneColorFadeOut ); break;
        case EGMODE.GMODE_GAME:                     gameLoop.draw( defaultSceneColorFadeOut ); break;
      }
    }
		
		if( ( bshowAd == true ) && ( bshowSmaato == true ) && ( textureSomaAd != null ) )
		{
		  
		  // The banner gets its own Begin/End pair after the scenes, so it is drawn on top of
		  // them.
		  spriteBatch.Begin();
      
      
      spriteBatch.Draw( textureSomaAd, new Rectangle( (int)somaAdPosition.X, (int)somaAdPosition.Y, (int)somaAdSize.X  , (int)somaAdSize.Y ), Color.White );
      spriteBatch.End();
		  
		}
  }
}
}
