/*
 * A day picker built from the "Calendar" prefab. Instantiate runs Awake, which wires the four
 * buttons, and Create then shows the given day. Every change goes through SetDate, which keeps
 * mDate and DateText in step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// Picks a day: Previous and Next move a day, Validate hands the date on, Cancel closes it.
public class Calendar : MonoBehaviour
{
    public Button Previous;

    public Button Next;

    public Button Validate;

    public Button Cancel;

    public Text DateText;

    public Action<DateTime> Validated;

    public Action Canceled;

    private DateTime mDate;

    public static Calendar Create(DateTime pDate)
    {
        Calendar lCalendar = Instantiate(Resources.Load<GameObject>("Calendar")).GetComponent<Calendar>();
        lCalendar.SetDate(pDate);
        return lCalendar;
    }

    private void Awake()
    {
        Previous.onClick.AddListener(() => SetDate(mDate.AddDays(-1)));
        Next.onClick.AddListener(() => SetDate(mDate.AddDays(1)));
        // Validate leaves the calendar open, unlike Cancel. Validated and Canceled are invoked
        // with no null check, so both must be set before a click.
        Validate.onClick.AddListener(() => Validated(mDate));
        Cancel.onClick.AddListener(() =>
        {
            Canceled();
            Destroy(gameObject);
        });
    }

    private void SetDate(DateTime pDate)
    {
        mDate = pDate;
        // Uses the current culture, so under French "mardi 05 mars" is shown as "Mardi 05 mars".
        DateText.text = Utils.UpperFirstLetter(mDate.ToString("dddd dd MMMM"));
    }
}
