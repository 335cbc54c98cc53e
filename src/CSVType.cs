/// <summary>
/// Config tables read by type; the value is the table number in CSVController.
/// </summary>
public enum CSVType {
	CSV_Play_result_normal = 6,
	CSV_Play_result_intermediate = 7,
	CSV_Play_result_high = 8,
	CSV_Play_result_super = 9,
	CSV_TAPGET_Easy = 14,
	CSV_TAPGET_NORMAL = 15,
	CSV_TAPGET_HARD = 16,
	CSV_TAPGET_SPECIAL = 17
}
