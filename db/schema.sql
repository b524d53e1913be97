-- Evnedor Sync Client: the branch database the client exports from (MySQL / MariaDB).
CREATE DATABASE IF NOT EXISTS evnedor;
USE evnedor;

-- Branch tables listed in the table manifest (manifest.xml)
CREATE TABLE IF NOT EXISTS sales (
  id INT AUTO_INCREMENT PRIMARY KEY,
  trans_date DATE NOT NULL,
  receipt_no VARCHAR(20) NOT NULL,
  amount DECIMAL(12,2) NOT NULL,
  exported TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS stock_moves (
  id INT AUTO_INCREMENT PRIMARY KEY,
  trans_date DATE NOT NULL,
  item_code VARCHAR(20) NOT NULL,
  qty INT NOT NULL,
  exported TINYINT NOT NULL DEFAULT 0
);

-- Summaries
CREATE TABLE IF NOT EXISTS daily_summary (
  id INT AUTO_INCREMENT PRIMARY KEY,
  trans_date DATE NOT NULL,
  shift_no INT NOT NULL,
  cashier VARCHAR(40) NOT NULL,
  note VARCHAR(200) NULL,
  transactions INT NOT NULL,
  items INT NOT NULL,
  exported TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS item_summary (
  id INT AUTO_INCREMENT PRIMARY KEY,
  trans_date DATE NOT NULL,
  shift_no INT NOT NULL,
  cashier VARCHAR(40) NOT NULL,
  note VARCHAR(200) NULL,
  transactions INT NOT NULL,
  items INT NOT NULL,
  item_code VARCHAR(20) NOT NULL,
  item_name VARCHAR(80) NOT NULL,
  exported TINYINT NOT NULL DEFAULT 0
);

-- Uploaded archives and the export counter
CREATE TABLE IF NOT EXISTS uploads (
  id BIGINT UNSIGNED AUTO_INCREMENT PRIMARY KEY,
  branch VARCHAR(40) NOT NULL,
  mode TINYINT NOT NULL,
  export_date DATE NOT NULL,
  file_name VARCHAR(200) NOT NULL,
  file_size BIGINT NOT NULL
);

CREATE TABLE IF NOT EXISTS export_counter (
  part_name VARCHAR(5) NOT NULL,
  last_number BIGINT NOT NULL
);

-- Users allowed to open the database (password: SHA2 hex, 256 bits)
CREATE TABLE IF NOT EXISTS users (
  id INT AUTO_INCREMENT PRIMARY KEY,
  name VARCHAR(40) NOT NULL,
  password CHAR(64) NOT NULL
);
