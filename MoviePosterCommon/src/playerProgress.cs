/*
 * Snapshot of playback progress for one file: progress value, start and finish times and a time
 * string. equals compares two snapshots field by field.
 */
using System;

namespace MoviePosterCommon
{
    public class playerProgress
    {
        public playerProgress(double Progress, DateTime StartTime, DateTime FinishTime, string Time, string File)
        {
            this.progress = Progress;
            this.startTime = StartTime;
            this.finishTime = FinishTime;
            this.time = Time;
            this.file = File;
        }

        public DateTime finishTime { get; set; }
        public DateTime startTime { get; set; }
        public double progress { get; set; }
        public string time { get; set; }
        public string duration { get; set; }
        public string file { get; set; } 

        /// <summary>
        /// Compares file, progress, time, start and finish; duration is not compared. Progress uses
        /// exact double equality, and a null argument throws NullReferenceException.
        /// </summary>
        public Boolean equals(playerProgress p)
        {
            return (p.file == this.file && p.progress == this.progress && p.time == this.time &&  p.startTime == this.startTime && p.finishTime == this.finishTime );
        }


    }
}
