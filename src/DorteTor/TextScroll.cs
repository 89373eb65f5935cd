/*
 * Shows text in a scrollable UI Text. Setting TextScroll.text marks it changed, and Update scrolls
 * to the end at most once per updateInterval real-time seconds. TextScrollFilter polls its input
 * delegate about once a second and keeps only the lines that contain the filter, ignoring case. It
 * writes to the sibling TextScroll only when the result differs from the last one. TextScrollTest
 * appends sample lines.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
namespace DorteTor{
  public class TextScroll:MonoBehaviour{
    public bool showScrollBar = false;
    public Text _textScrollText;                                          // for output in text scroll
    public Scrollbar _scrollBar;
    public float updateInterval = 0.5F;
    public bool showEndOnUpdate = true;

    public string text{
      get{
        return _textScrollText.text;
      }
      set{
        _textScrollText.text = value;
        this.changed = true;
      }
    }
    bool changed;
    float lastUpdateTime;
    void Start(){
      _scrollBar.gameObject.SetActive(showScrollBar);
    }
    void Update(){
      // changed stays set until the interval has passed, so many text sets within one interval
      // cause a single scroll.
      if(!changed) return;
      if(Time.realtimeSinceStartup - lastUpdateTime > updateInterval){
        changed = false;
        this.lastUpdateTime = Time.realtimeSinceStartup;
        if (showEndOnUpdate)
          showEnd();
      }
    }
    public void showEnd(){
      RectTransform textRect = _textScrollText.GetComponent<RectTransform>();
      var pos = textRect.anchoredPosition;
      pos.y = textRect.rect.height / 2f;
      textRect.anchoredPosition = pos;
    }
  }
  [RequireComponent(typeof(TextScroll))]
  public class TextScrollFilter : MonoBehaviour
  {
    public delegate string InputFunction();
    public Toggle lockToggle;
    public InputFunction input;
    private string lastFilter;
    private float lastUpdate;

    private void updateOutput(bool force)
    {
      // A checked lockToggle freezes the output unless force is set, which updateFilter can pass.
      if (!force && lockToggle != null && lockToggle.isOn)
        return;
      if (input == null) return;
      string filter = lastFilter;
      string output = string.Empty;
      if (!string.IsNullOrEmpty(filter))
      {
        using (System.IO.StringReader reader = new System.IO.StringReader(input()))
        {
          while (true)
          {
            string text = reader.ReadLine();
            if (text == null)
              break;
            // Each kept line gets a newline appended, so filtered output ends with one; unfiltered
            // input is passed through unchanged.
            if (text.ToLower().Contains(filter.ToLower()))
            {
              output += (text + "\n");
            }
          }
        }
      }
      else
      {
        output = input();
      }
      if (output != output_old)
      {
        GetComponent<TextScroll>().text = output;
      }
      output_old = output;
    }
    private string output_old = string.Empty;
    public void updateFilter(string filter, bool force = false)
    {
      lastFilter = filter;
      updateOutput(force);
    }
    public void Update()
    {
      if (Time.realtimeSinceStartup - lastUpdate < 1f)
        return;
      lastUpdate = Time.realtimeSinceStartup;
      updateOutput(false);
    }
  }
  public class TextScrollTest : MonoBehaviour{
    public TextScroll textScroll;
    public Button button;
    int i = 0;
    void Start(){
      button.onClick.AddListener(delegate(){
        textScroll.text = textScroll.text + "" + (++i) + "test\n";
      });
    }
    void Update(){
      // The button and Update share i, so clicks during the first frames shorten the automatic
      // run, which stops once i reaches 30.
      if(i<30){i++;textScroll.text = textScroll.text + "" + i + " adsasdasdsad\n";}
    }
  }
}
