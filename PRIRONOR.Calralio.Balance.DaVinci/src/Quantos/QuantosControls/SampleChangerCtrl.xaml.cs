/*
 * Animates a rotary sample changer with 31 positions, each 360/31 ≈ 11.61 degrees apart, driven by
 * position radio buttons and a motor test flag. Picking a button works out the angular distance
 * and direction, sets SampleChangerPos to the target at once, and starts three dispatcher timers:
 * a 10 ms motion timer that turns MainElement 0.36 degrees per tick, a 300 ms timer that blinks
 * the arrow image, and a 30 ms timer that shows the stopwatch as mm:ss. Motion ends when less than
 * one increment remains or TargetReached is true. Blinking ends only on TargetReached, and the
 * blink handler then stops the stopwatch and writes whole seconds into ElapsedTime.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos.QuantosControls
{
  /// <summary>
  /// Interaction logic for SampleChangerCtrl.xaml
  /// </summary>
  public partial class SampleChangerCtrl
  {
    #region Members

    /// <summary>
    /// Current drawn angle in degrees, not motor steps; it grows while turning counterclockwise,
    /// carries over between moves and is snapped to an exact slot angle when a move ends.
    /// </summary>
    private double _actPosInSteps;
    private double _stepsToNewPos;
    /// <summary>
    /// Degrees still to turn in the current move, counted down by 0.36 on each motion tick.
    /// </summary>
    private double _testSteps;
    private readonly DispatcherTimer _timer = new DispatcherTimer();
    private readonly DispatcherTimer _blinkTimer = new DispatcherTimer();
    private readonly DispatcherTimer _stopWatchDispatcher = new DispatcherTimer();
    private readonly Stopwatch _stopWatch = new Stopwatch();
    private bool _blinkToggle;
    private RadioButton _actRadioButton;
    /// <summary>
    /// True makes each motion tick add to the angle, false subtract from it.
    /// </summary>
    private bool _isCCW = false;
    private bool _testIsRunning = false;

    #endregion // Members

    #region Properties

    public int ElapsedTime
    {
      get { return (int)GetValue(ElapsedTimeProperty); }
      set
      {
        SetValue(ElapsedTimeProperty, value);
        // Every write through this setter also clears the stopwatch, so the blink handler reads
        // the elapsed time before assigning.
        _stopWatch.Reset();
      }
    }

    public bool MotorTestStarted
    {
      get { return (bool)GetValue(MotorTestStartedProperty); }
      set { SetValue(MotorTestStartedProperty, value); }
    }

    public int SampleChangerPos
    {
      get { return (int)GetValue(SampleChangerPosProperty); }
      set { SetValue(SampleChangerPosProperty, value); }
    }

    public string StopWatchTime
    {
      get { return (string)GetValue(StopWatchTimeProperty); }
      set { SetValue(StopWatchTimeProperty, value); }
    }

    public bool TargetReached
    {
      get { return (bool)GetValue(TargetReachedProperty); }
      set { SetValue(TargetReachedProperty, value); }
    }

    #endregion // Properties

    #region SampleChangerCtrl

    public SampleChangerCtrl()
    {
      InitializeComponent();
      // Each button's Uid holds its position number as text, parsed with the invariant culture
      // when the button becomes checked.
      var rbList = new List<RadioButton> { Btn_H, Btn_1, Btn_2, Btn_3, Btn_4, Btn_5, Btn_6, Btn_7, Btn_8, Btn_9, Btn_10, Btn_11, Btn_12, Btn_13, Btn_14, Btn_15, Btn_16, Btn_17, Btn_18, Btn_19, Btn_20, Btn_21, Btn_22, Btn_23, Btn_24, Btn_25, Btn_26, Btn_27, Btn_28, Btn_29, Btn_30 };
      rbList.ForEach(rb => { rb.Checked += radioButton_CheckedChanged; });

      // The 0.36 degree step per motion tick is tied to this 10 ms interval.
      _timer.Interval = new TimeSpan(0, 0, 0, 0, 10);
      _blinkTimer.Interval = new TimeSpan(0, 0, 0, 0, 300);
      _stopWatchDispatcher.Interval = new TimeSpan(0, 0, 0, 0, 30);
      _timer.Tick += Timer_Tick;
      _blinkTimer.Tick += BlinkTimerTimer_Tick;
      _stopWatchDispatcher.Tick += StopWatchTimer_Tick;
      StopWatchDisplay.Text = @"00:00";
    }

    public static void OnMotorTestStarted(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var sampleChangerCtrl = (SampleChangerCtrl)d;
      if ((bool)e.NewValue)
      {
        // The test always restarts from angle zero and turns 30 slots counterclockwise, 30 × 11.61
        // ≈ 348.39 degrees, about 968 motion ticks.
        sampleChangerCtrl.MainElement1.RenderTransform = new RotateTransform(0, sampleChangerCtrl.MainElement1.Height / 2, sampleChangerCtrl.MainElement1.Width / 2);
        sampleChangerCtrl._actPosInSteps = 0;
        sampleChangerCtrl._stepsToNewPos = 30 * (360 / 31.0);
        sampleChangerCtrl._testSteps = Math.Abs(sampleChangerCtrl._stepsToNewPos);
        sampleChangerCtrl.SampleChangerPos = 30;
        sampleChangerCtrl._testIsRunning = true;
        sampleChangerCtrl._isCCW = true;
        sampleChangerCtrl._timer.Start();
        sampleChangerCtrl._blinkTimer.Start();
        sampleChangerCtrl._stopWatchDispatcher.Start();
        sampleChangerCtrl._stopWatch.Reset();
        sampleChangerCtrl._stopWatch.Start();
      }
      else
      {
        sampleChangerCtrl._testIsRunning = false;
        sampleChangerCtrl._timer.Stop();
        sampleChangerCtrl._blinkTimer.Stop();
        sampleChangerCtrl._stopWatchDispatcher.Stop();
        sampleChangerCtrl._stopWatch.Reset();
        sampleChangerCtrl._stopWatch.Stop();
        sampleChangerCtrl.SampleChangerPos = 30;
        sampleChangerCtrl.ElapsedTime = 1;
      }
    }

    private void radioButton_CheckedChanged(object sender, EventArgs e)
    {
      if (((RadioButton)sender).IsChecked == true)
      {
        // actPos is the previous target, because SampleChangerPos is set to the new target at the
        // end of this handler rather than following the animation.
        var actPos = SampleChangerPos;
        _actRadioButton = (RadioButton)sender;
        var newPos = int.Parse(_actRadioButton.Uid, CultureInfo.InvariantCulture);
        _isCCW = false;
        bool turningOnPosLimit = false;

        // A target at most 15 slots ahead takes the direct path; actPos 3 and newPos 10 give 7 ×
        // 11.61 ≈ 81.29 degrees counterclockwise.
        if (actPos + 15 >= newPos) // not using limit switch
        {
          if (actPos + 15 > 30)
          {
            if (newPos < 15)
            {
              // Exactly 15 slots back across the top, such as actPos 20 and newPos 5, is recast as
              // newPos 15 from actPos 0, which gives 15 slots, about 174.19 degrees, clockwise.
              if (actPos - newPos == 15)
              {
                turningOnPosLimit = true;
                newPos = 30 - actPos + newPos;
                actPos = 0;
              }
            }
          }

          if (newPos > actPos)
          {
            _stepsToNewPos = (newPos - actPos) * (360 / 31.0);
            if (!turningOnPosLimit)
            {
              _isCCW = true;
            }
          }
          else
          {
            _stepsToNewPos = (actPos - newPos) * (360 / 31.0);
            int reverse_steps = 31 - (actPos - newPos);
            // Going back more than 15 slots is shorter the other way: actPos 25 and newPos 5 give
            // 20 back, so 31 − 20 = 11 slots, about 127.74 degrees counterclockwise.
            if (actPos - newPos > 15)
            {
              _stepsToNewPos = reverse_steps * (360 / 31.0);
              _isCCW = true;
            }
          }
        }
        else // using limit switch
        {
          // A target more than 15 slots ahead is reached clockwise through the wrap: actPos 2 and
          // newPos 20 become 2 + 31 − 20 = 13 slots, about 150.97 degrees.
          if (newPos > 15) // convert newPos to actPos
          {
            newPos = actPos + 31 - newPos;
            actPos = 0;
          }

          if (newPos > actPos)
          {
            _stepsToNewPos = (newPos - actPos) * (360 / 31.0);
          }
          else
          {
            _stepsToNewPos = (actPos - newPos) * (360 / 31.0);
            _isCCW = true;
          }
        }

        _testSteps = Math.Abs(_stepsToNewPos);
        SampleChangerPos = Int32.Parse(_actRadioButton.Uid, CultureInfo.InvariantCulture);
        _timer.Start();
        _blinkTimer.Start();
        _stopWatchDispatcher.Start();
        _stopWatch.Reset();
        _stopWatch.Start();
      }
    }

    private void Timer_Tick(object sender, EventArgs e)
    {
      if (_isCCW)
      {
        _actPosInSteps = _actPosInSteps + 0.36;
        _testSteps = _testSteps - 0.36;
      }
      else
      {
        _actPosInSteps = _actPosInSteps - 0.36;
        _testSteps = _testSteps - 0.36;
      }

      // Stops once less than one increment remains, so 81.29 degrees leaves 0.29 after 225 ticks;
      // it also stops on the first tick where TargetReached is true, which is that property's
      // default.
      if ((_testSteps < 0.34) || TargetReached)
      {
        if (!_testIsRunning)
        {
          // Snapping to the exact slot angle keeps the leftover from the 0.36 steps from building
          // up over later moves.
          _actPosInSteps = int.Parse(_actRadioButton.Uid, CultureInfo.InvariantCulture) * (360 / 31.0);
        }

        _timer.Stop();
        if (_testIsRunning)
        {
          // The test can start before any position was picked, so a placeholder button carries Uid
          // "30" for later snaps; a picked button keeps its own Uid.
          if (_actRadioButton == null)
          {
            _actRadioButton = new RadioButton();
            _actRadioButton.Uid = "30";
          }

          // A finished test always lands on position 30, whatever remained of the turn.
          _actPosInSteps = 30 * (360 / 31.0);
          SampleChangerPos = 30;
        }

        _testIsRunning = false;
      }

      // The angle is negated, so a growing _actPosInSteps turns the element counterclockwise on
      // screen.
      MainElement1.RenderTransform = new RotateTransform(_actPosInSteps * -1, MainElement1.Height / 2, MainElement1.Width / 2);
    }

    private void BlinkTimerTimer_Tick(object sender, EventArgs e)
    {
      if (TargetReached)
      {
        if (_actRadioButton != null)
        {
          // Unchecking lets the same position be picked again, since only the Checked event starts
          // a move.
          _actRadioButton.IsChecked = false;
        }

        _blinkTimer.Stop();
        _stopWatch.Stop();
        _stopWatchDispatcher.Stop();

        if (_stopWatch.ElapsedMilliseconds > 0)
        {
          // Integer division keeps whole seconds, so 9700 ms gives 9.
          ElapsedTime = (int)_stopWatch.ElapsedMilliseconds / 1000;
        }
        else
        {
          ElapsedTime = 0;
        }

        Arrow.Source = (ImageSource)FindResource("SampleChangerArrowImage");
      }
      else
      {
        // Alternates between the black and the normal arrow on every 300 ms tick.
        _blinkToggle = !_blinkToggle;
        if (_blinkToggle)
        {
          Arrow.Source = (ImageSource)FindResource("SampleChangerArrowBlackImage");
        }
        else
        {
          Arrow.Source = (ImageSource)FindResource("SampleChangerArrowImage");
        }
      }
    }

    private void StopWatchTimer_Tick(object sender, EventArgs e)
    {
      TimeSpan ts = _stopWatch.Elapsed;
      // Hours are not shown, so 75 seconds displays as 01:15.
      StopWatchDisplay.Text = $"{ts.Minutes:00}:{ts.Seconds:00}";
    }

    public Grid MainElement1
    {
      get { return MainElement; }
      set { MainElement = value; }
    }

    #endregion // SampleChangerCtrl

    #region Dependency Properties

    public static readonly DependencyProperty ElapsedTimeProperty =
    DependencyProperty.Register("ElapsedTime", typeof(int), typeof(SampleChangerCtrl), new PropertyMetadata(0));

    public static readonly DependencyProperty MotorTestStartedProperty =
      DependencyProperty.Register("MotorTestStarted", typeof(bool), typeof(SampleChangerCtrl), new PropertyMetadata(false, OnMotorTestStarted));

    public static readonly DependencyProperty StopWatchTimeProperty =
      DependencyProperty.Register("StopWatchTime", typeof(string), typeof(SampleChangerCtrl), new PropertyMetadata(""));

    /// <summary>
    /// With this default of true, motion and blinking stop at their first tick unless the value is
    /// set to false.
    /// </summary>
    public static readonly DependencyProperty TargetReachedProperty =
      DependencyProperty.Register("TargetReached", typeof(bool), typeof(SampleChangerCtrl), new PropertyMetadata(true));

    public static readonly DependencyProperty SampleChangerPosProperty =
      DependencyProperty.Register("SampleChangerPos", typeof(int), typeof(SampleChangerCtrl), new PropertyMetadata(0));

    #endregion Dependency Properties
  }
}
